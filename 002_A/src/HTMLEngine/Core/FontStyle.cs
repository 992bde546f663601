/*
 * Font style flags: Normal is 0, and the others combine by bitwise OR.
 */
using System;

namespace HTMLEngine.Core
{
   [Flags]
   enum FontStyle { 
      Normal = 0,
      Bold = 1,
      Italic = 2,
      Underline = 4,
      Strike = 8
   }
}
