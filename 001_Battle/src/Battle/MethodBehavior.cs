namespace Battle
{
	using System;
	using System.Globalization;
	using System.Linq;
	using System.Reflection;
	using VALMEBEX.GameLogic.AI.BehaviorTree;

	public partial class MethodBehavior : Behavior
	{
		public MethodInfo method;
		private object[] m_methodParms;
		private object m_obj;

		public MethodBehavior(MethodInfo _method, Type[] _types, string[] _argStrs, object _classObj)
		{
			// Both arrays are required. _method and _classObj are stored without checks.
			if (null == _types) 
			{
				throw new ArgumentNullException("_types");
			}

			if (null == _argStrs)
			{
				throw new ArgumentNullException("_argStrs");
			}

			method = _method;
			m_obj = _classObj;
			// Resizing the null array allocates one slot per parameter type.
			Array.Resize(ref m_methodParms, _types.Count());

			// The strings are read by index alongside _types, so _argStrs must be at least as long
			// as _types.
			for (int i = 0; i < _types.Count(); ++i) 
			{
				if (_types[i] == typeof(float)) 
				{
					m_methodParms[i] = float.Parse(_argStrs[i], CultureInfo.InvariantCulture);
				} 
				else if (_types[i] == typeof(int)) 
				{
					m_methodParms[i] = int.Parse(_argStrs[i], CultureInfo.InvariantCulture);
				} 
				else 
				{
					// Types other than float and int must be enums, and the string must name a
					// member. Otherwise construction throws.
					m_methodParms[i] = Enum.Parse(_types[i], _argStrs[i]);
				}
			}
		}

		#region implemented abstract members of Behavior

		public override string BehaviorName
		{
			get
			{
				return method.Name;
			}
		}

		#endregion
	}
}
