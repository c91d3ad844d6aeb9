using System;
using System.Windows;
using System.Drawing;

namespace Gardalor.RealTimeFrameProviding {
	/// <summary>
	/// Результаты работы алгоритма детекции движения.
	/// </summary>
	[Serializable]
	[EventGeneratesAlarmByDefault]
	[System.Runtime.InteropServices.Guid("00000000-0000-0000-0000-000000000033")]
    [EventLocalizedNameGUI("ObriRio.MotionDetectionEvent")]
    
	 public class RawChEv_MDresults : RawChEv_VideoEvent {

		#region Конструкторы
		/// <summary>
		/// Создает новый объект данного класса на основе переданных параметров.
		/// </summary>
		/// <param name="frameId">ID кадра, с которым связан данный объект области движения.</param>
		/// <param name="timeStamp">Время кадра в формате UTC, с которым связан данный объект.</param>
		/// <param name="motionObjectsRects">Массив прямоугольников, соответствующих областям подозрительного движения.</param>
		/// <param name="motionObjectsIds">Массив идентификаторов объектов подозрительного движения.</param>
		/// <param name="width">Ширина кадра.</param>
		/// <param name="height">Высота кадра.</param>
		/// <param name="colorMap">Массив карты цветов.</param>
		/// <param name="motionObjectsInfo">Массив данных объектов подозрительного движения.</param>
		public RawChEv_MDresults(FrameId frameId, DateTime timeStamp, System.Windows.Rect[] motionObjectsRects, Guid[] motionObjectsIds, string[] motionObjectsInfo, int width, int height, byte[] colorMap)
			: base(frameId, timeStamp) {
				if (motionObjectsRects != null) {
					this.motionObjectsRects = new RectangleF[motionObjectsRects.Length];
					for (int i = 0; i < motionObjectsRects.Length; i++)
						this.motionObjectsRects[i] = new System.Drawing.RectangleF((float)motionObjectsRects[i].Left, (float)motionObjectsRects[i].Top, (float)motionObjectsRects[i].Width, (float)motionObjectsRects[i].Height);
				}
				
				this.motionObjectsIds = motionObjectsIds;
				this.motionObjectsInfo = motionObjectsInfo;
				this.Width = width;
				this.Height = height;
				this.ColorMap = colorMap;
			}
			/// <summary>
			/// Создает новый объект данного класса на основе переданных параметров.
			/// </summary>
			/// <param name="frameId">ID кадра, с которым связан данный объект области движения.</param>
			/// <param name="timeStamp">Время кадра в формате UTC, с которым связан данный объект.</param>
			/// <param name="motionObjectsRects">Массив прямоугольников, соответствующих областям подозрительного движения.</param>
			public RawChEv_MDresults(FrameId frameId, DateTime timeStamp, System.Windows.Rect[] motionObjectsRects)
				: base(frameId, timeStamp) {
					if (motionObjectsRects != null) {
						this.motionObjectsRects = new RectangleF[motionObjectsRects.Length];
						for (int i = 0; i < motionObjectsRects.Length; i++)
							this.motionObjectsRects[i] = new System.Drawing.RectangleF((float)motionObjectsRects[i].Left, (float)motionObjectsRects[i].Top, (float)motionObjectsRects[i].Width, (float)motionObjectsRects[i].Height);
					}
					
					if (motionObjectsRects != null) {
						this.motionObjectsIds = new Guid[motionObjectsRects.Length];
						this.motionObjectsInfo = new String[motionObjectsRects.Length];
						this.Width = 0;
						this.Height = 0;
						this.ColorMap = null;
					}
				}
				
				/// <summary>
				/// Создает новый объект данного класса на основе переданных параметров.
				/// </summary>
				/// <param name="frame">Кадр, с которым связан данный объект области подозрительного движения.</param>
				/// <param name="motionObjectsRects">Массив прямоугольников, соответствующих областям подозрительного движения.</param>
				public RawChEv_MDresults(RawVideoFrame frame, System.Windows.Rect[] motionObjectsRects)
					: this(frame.Id, frame.TimeStamp, motionObjectsRects) {
					}
				#endregion
				
				#region Закрытые поля класса
				private System.Drawing.RectangleF[] motionObjectsRects;
				private Guid[] motionObjectsIds;
				private String[] motionObjectsInfo;
				#endregion
				
				#region Открытые свойства класса
				/// <summary>
				/// Массив прямоугольников, соответствующих областям подозрительного движения.
				/// </summary>
				public System.Windows.Rect[] MorionObjectsRects {
					get {
						System.Windows.Rect[] res = null;
						if (motionObjectsRects != null) {
							res = new System.Windows.Rect[motionObjectsRects.Length];
							for (int i = 0; i < motionObjectsRects.Length; i++)
								res[i] = new System.Windows.Rect(motionObjectsRects[i].Left, motionObjectsRects[i].Top, motionObjectsRects[i].Width, motionObjectsRects[i].Height);
						}

						return res;
			}
		}
		/// <summary>
		/// Массив прямоугольников, соответствующих областям подозрительного движения.
		/// </summary>
		public System.Drawing.RectangleF[] MotionObjectsRectsF {
			get { return motionObjectsRects; }
		}
		/// <summary>
		/// Массив идентификаторов объектов подозрительного движения.
		/// </summary>
		public Guid[] MotionObjectsIds {
			get { return motionObjectsIds; }
		}
		/// <summary>
		/// Массив данных объектов подозрительного движения.
		/// </summary>
		public String[] MotionObjectsInfo {
			get { return motionObjectsInfo; }
		}
		/// <summary>
		/// Ширина кадра с подозрительным движением.
		/// </summary>
		public int Width;
		/// <summary>
		/// Высота кадра с подозрительным движением.
		/// </summary>
		public int Height;
		/// <summary>
		/// Массив карты цветов кадра с подозительным движением.
		/// </summary>
		public byte[] ColorMap;
		#endregion

        public override EventArchiveSaveMode SaveMode {
            get { return EventArchiveSaveMode.None; }
        }
    }
}
