namespace Gardalor.Analysis 
{
	#region using

	using System;
	using System.IO;
	using System.Collections.Generic;
	#endregion // using

	public abstract class Index 	/// Абстрактный базовый класс индексов изображения
	{
		#region abstract properties

		public abstract Guid FormatId { get; } /// идентификатор формата, по которому построен данный индекс
		public abstract bool IsEmpty { get; }	/// индекс данным найден или нет (сравнения проходят по признаку пустоты)

		#endregion // abstract properties

        #region abstract methods
		protected abstract bool DeserializeRoutine(byte[] indexData);
		protected abstract byte[] SerializeRoutine();
		protected abstract double CompareToRoutine(Index obj, List<string> log);
		#endregion // abstract methods

		#region public methods
		public bool Deserialize(byte[] serializedData)	/// десериализация индекса из массива байт
		{
			try 
			{
				if (serializedData != null && serializedData.Length > 16) 
				{
					using (MemoryStream Stream = new MemoryStream(serializedData)) 
					{
						using (BinaryReader Reader = new BinaryReader(Stream)) 
						{
							Guid frmtId = new Guid(Reader.ReadBytes(16));
							if (FormatId == frmtId)
								return DeserializeRoutine(Reader.ReadBytes(serializedData.Length - 16));
						}
					}
				}
			}
			catch (Exception) 
			{
				return false;
			}
			return false;
		}
		public byte[] Serialize()	/// сериализация индекса в массив байт
		{
			try 
			{
				if (FormatId != Guid.Empty) 
				{
					byte[] bytes = SerializeRoutine();
					if (bytes != null && bytes.Length > 0) 
					{
						using (MemoryStream Stream = new MemoryStream(16 + bytes.Length)) 
						{
							using (BinaryWriter Writer = new BinaryWriter(Stream)) 
							{
								Writer.Write(FormatId.ToByteArray());
								Writer.Write(bytes, 0, bytes.Length);
							} // using
							Stream.Flush();
							return Stream.ToArray();
						} // using
					}
				}
			}
			catch (Exception) 
			{
				return null;
			}
			return null;
		}

		/// <summary>
		/// Сравнение индекса с другим. Возвращает значение схожести, по шкале 0...1
		/// В случае ошибки или других проблем возвращает
		/// -2 - формат индексов не одинаковый, сравнение не возможно
		/// </summary>
        public double CompareTo(Index obj, List<string> log)
		{
			if (this.FormatId != obj.FormatId)
                return -2;
			return this.CompareToRoutine(obj, log);
		}
		#endregion // public methods
	}
	public abstract class Indexator 	/// абстрактный класс индексатора структур движения
	{
		#region abstract properties
		public abstract Guid FormatId { get; }
		#endregion // abstract properties

        #region constructor
        protected Indexator()
        {
        }

  		#endregion // constructor
		
		#region abstract methods & properties

		public abstract bool MakeIndex(int width, int height, int offset, int stride, byte[] bgr24bytes, MotionMap new_mMap, out Index[] indexes);

		#endregion // abstract methods & properties

        #region public variables
        public float MinIxObjWidth = 0.01f;
        public float MaxIxObjWidth = 1;
        public float MinIxObjHeight = 0.01f;
        public float MaxIxObjHeight = 1;

        #endregion // public variables
    }
}
