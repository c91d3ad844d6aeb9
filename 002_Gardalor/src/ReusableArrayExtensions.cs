using System;

namespace Gardalor {

	/// <summary>
	/// Вспомогательные методы для работы с байтовыми буферами ReusableArray
	/// </summary>
	public static class ReusableArrayExtensions {

		/// <summary>
		/// Оборачивает массив байтов в буфер.
		/// </summary>
		public static ReusableArray<byte> AsReusableArray(this byte[] bytes) {
			return new ReusableArray<byte>(bytes);
		}

		/// <summary>
		/// Возвращает копию данных буфера в виде массива байтов.
		/// </summary>
		public static byte[] GetBytesCopy(this ReusableArray<byte> reusableArray) {
			byte[] result = new byte[reusableArray.Length];
			Buffer.BlockCopy(reusableArray.Data, reusableArray.Offset, result, 0, result.Length);
			return result;
		}

		/// <summary>
		/// Создаёт новый буфер указанного размера и копирует в него данные исходного буфера.
		/// </summary>
		public static ReusableArray<byte> GetCopyOptimizedForBytes(this ReusableArray<byte> reusableArray, int newCapacity) {
			byte[] newData = new byte[newCapacity];

			int newLength = newCapacity;
			if (newLength > reusableArray.Length) {
				newLength = reusableArray.Length;
			}
			Buffer.BlockCopy(reusableArray.Data, reusableArray.Offset, newData, 0, newLength);

			return new ReusableArray<byte>(newData, 0, newLength);
		}
	}
}
