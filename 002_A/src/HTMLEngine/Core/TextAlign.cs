/*
 * Horizontal and vertical alignments; each defaults to its first member, Left or Top.
 */
using UnityEngine;
using HTMLEngine.Core;

namespace HTMLEngine.Core
{
   enum TextAlign { 
      Left,
      Right,
      Center,
      Justify
   }

   enum VertAlign { 
      Top,
      Middle,
      Bottom,
   }  
}
