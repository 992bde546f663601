using UnityEngine;

namespace HTMLEngine.Core
{
   // Html 렌더러에서 태그 rendering을 수행하기 위한 delegate.
   // 만약 false를 리턴하면, Html 렌더러에선 다음 태그로 넘어간다.
   internal delegate bool ReaderDelegate(Reader reader);
}
