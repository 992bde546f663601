/*
 * Combinable decoration flags, plus a single draw effect chosen from None, Shadow or Outline.
 */
using UnityEngine;
using System;
using HTMLEngine.Core;

namespace HTMLEngine.Core
{
   [Flags]
   enum DrawTextDeco { 
      None = 0,
      Underline = 1,
      Strike = 2
   }

   public enum DrawTextEffect { 
      None, 
      Shadow, 
      Outline,
   }
}
