using System;
using System.Threading;

namespace Gardalor {
	/// <summary>
	/// Буфер данных, который может многократно использоваться через хранилище буферов.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class ReusableArray<T> : IReleasable {
		protected T[] RawData;
		protected int RawOffset;
		protected int RawLength;

		protected readonly IReusableStorage<T> Storage;
		protected int ConsumersCount;

		/// <summary>
		/// Позволяет указать, начиная с какого элемента буфера начинаются наши данные
		/// </summary>
		public int Offset {
			get { return RawOffset; }
		}

		/// <summary>
		/// Позволяет указать, сколько элементов данных в нашем распоряжении - а не весь буфер
		/// </summary>
		public int Length {
			get { return RawLength; }
		}

		/// <summary>
		/// Позволяет получить внутренний буфер с манипулируемыми данными
		/// </summary>
		public T[] Data {
			get { return RawData; }
		}

		/// <summary>
		/// Размер внутреннего буфера.
		/// </summary>
		public int Capacity {
			get { return RawData.Length; }
		}

		/// <summary>
		/// Обеспечивает доступ к элементу буфера с учётом смещения.
		/// Вместо buffer.Data[offset + 5] = 47 можно писать buffer[5] = 47
		/// </summary>
		/// <param name="i"> Индекс элемента относительно Offset</param>
		/// <returns></returns>
		public T this[int i] {
			get { 
				return RawData[RawOffset + i]; }
			set { 
				RawData[RawOffset + i] = value;}
		}

		/// <summary>
		/// Создаёт буфер поверх существующего массива, который не возвращается в хранилище.
		/// </summary>
		/// <param name="data">Массив данных.</param>
		/// <param name="offset">Смещение данных.</param>
		/// <param name="length">Длина данных.</param>
		public ReusableArray(T[] data, int offset, int length) {
			if (data == null) {
				throw new ArgumentNullException("data");
			}
			RawData = data;
			RawOffset = offset;
			RawLength = length;
		}


		/// <summary>
		/// Создаёт буфер поверх всего существующего массива.
		/// </summary>
		/// <param name="data"></param>
		public ReusableArray(T[] data) {
			if (data == null) {
				throw new ArgumentNullException("data");
			}
			RawData = data;
			RawOffset = 0;
			RawLength = data.Length;
		}


		/// <summary>
		/// Создаёт буфер, запрашивая массив указанного размера у хранилища.
		/// После освобождения всеми потребителями массив возвращается в хранилище.
		/// </summary>
		/// <param name="storage">Хранилище буферов.</param>
		/// <param name="size"> Размер запрашиваемого буфера.</param>
		public ReusableArray(IReusableStorage<T> storage, int size) {
			if (storage == null) {
				throw new ArgumentNullException("storage");
			}
			Storage = storage;

			RawData = storage.AcquireData(size);
			RawOffset = 0;
			RawLength = size;

			AddConsumers(1);
		}


		/// <summary>
		/// Устанавливает новую длину данных буфера.
		/// </summary>
		/// <param name="newLength"> - длина данных, не больше Capacity.</param>
		public void SetLength(int newLength) {
			if (newLength < 0 || newLength > RawData.Length) {
				throw new ArgumentOutOfRangeException("newLength");
			}
			RawLength = newLength;
		}


		/// <summary>
		/// Устанавливает новое смещение данных в буфере.
		/// </summary>
		/// <param name="newOffset"> - смещение, не меньше 0 и не больше Capacity</param>
		public void SetOffset(int newOffset) {
			if (newOffset < 0 || newOffset > RawData.Length) {
				throw new ArgumentOutOfRangeException("newOffset");
			}
			RawOffset = newOffset;
		}

		/// <summary>
		/// Показывает, можно ли добавить в буфер ещё один элемент.
		/// </summary>
		/// <returns></returns>
		public bool CanAdd() {
			return RawLength < RawData.Length;
		}

		/// <summary>
		/// Добавляет новый элемент в данный буфер, если это возможно.
		/// </summary>
		/// <param name="item">Добавляемый элемент.</param>
		public void Add(T item) {

			if (!CanAdd()) {
				throw new Exception("Can't add");
			}

			RawData[RawLength] = item;
			RawLength++;
		}

		/// <summary>
		/// Создаёт новый буфер указанного размера и копирует в него данные исходного буфера.
		/// </summary>
		/// <param name="newCapacity"> - размер нового буфера.</param>
		/// <returns>Новый буфер.</returns>
		public ReusableArray<T> GetCopy(int newCapacity) {
			T[] newData = new T[newCapacity];

			int newLength = newCapacity;
			if (newLength > RawLength) {
				newLength = RawLength;
			}
			Array.Copy(RawData, RawOffset, newData, 0, newLength);

			return new ReusableArray<T>(newData, 0, newLength);
		}

		/// <summary>
		/// Атомарно увеличивает количество потребителей буфера.
		/// </summary>
		/// <param name="cnt"> - кол-во потребителей.</param>
		public void AddConsumers(int cnt) {
			Interlocked.Add(ref ConsumersCount, cnt);
		}


		/// <summary>
		/// Атомарно уменьшает количество потребителей буфера. Когда потребителей не остаётся,
		/// буфер возвращается в хранилище.
		/// </summary>
		/// <param name="cnt"> - кол-во потребителей.</param>
		public void DelConsumers(int cnt) {
			if (Interlocked.Add(ref ConsumersCount, -cnt) == 0) {
				ReleaseData();
			}
		}

		protected void ReleaseData() {
			if (Storage != null) {
				Storage.ReleaseData(RawData);
			}
		}


	}
}
