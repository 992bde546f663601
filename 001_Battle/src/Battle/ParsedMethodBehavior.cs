namespace Battle
{
	using System;
	using System.Globalization;
	using System.Linq;
	using System.Reflection;
	using VALMEBEX.GameLogic.AI.BehaviorTree;

	public partial class ParsedMethodBehavior : Behavior
	{
		private MethodInfo m_method;
		private object[] m_methodParms;
		private object m_obj;

		public ParsedMethodBehavior()
		{
		}

		public ParsedMethodBehavior(MethodInfo method, Type[] _types, string[] _argStrs, object _classObj)
		{
			// Both arrays are required. method and _classObj are stored without checks.
			if (null == _types) 
			{
				throw new ArgumentNullException("types");
			}

			if (null == _argStrs)
			{
				throw new ArgumentNullException("argStrs");
			}

			m_method = method;
			m_obj = _classObj;
			// Array.Resize on a null array allocates a new one, so there is one parameter slot per
			// entry in _types.
			Array.Resize(ref m_methodParms, _types.Count());

			// _argStrs must have at least as many entries as _types. Each string is matched to the
			// type at the same index.
			for (int i = 0; i < _types.Count(); ++i) 
			{
				// Numbers are parsed with the invariant culture, so "1.5" reads the same on every
				// locale. A malformed string throws out of the constructor.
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
					// Every type other than float or int goes to Enum.Parse. It throws if the type
					// is not an enum or the name does not match.
					m_methodParms[i] = Enum.Parse(_types[i], _argStrs[i]);
				}
			}
		}

		#region implemented abstract members of Behavior

		public override string BehaviorName
		{
			get
			{
				return m_method.Name;
			}
		}

		#endregion
	}
}
