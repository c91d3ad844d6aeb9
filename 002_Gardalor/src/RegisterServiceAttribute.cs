using System;

namespace Gardalor
{
	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class RegisterServiceAttribute : System.Attribute
	{
	
		private bool _createNow;

		public System.Type DistinctInterface {
			get;
			set;
		}

		/// Тип, который переопределяет имплементирующийся тип в текущем сервере
		public bool Override {
			get;
			set;
		}

		/// Создавать сразу же при установке в контейнер
		public bool CreateNow {
			get { return _createNow; }
			set { _createNow = value; }
		}
	}
}
