using System;
using System.Collections.ObjectModel;
using System.Linq;
using GUISDK.Helpers;

namespace Gardalor.GUI.ArchiveSearch
{
   /// <summary>
   /// Представляет класс, который выступает прослойкой для данных, что будут использоваться непосредственно для
   /// отображения на экране (здесь - только найденных результатов поиска по архиву).
   /// Результаты отсортированы по времени
   /// </summary>
	internal class SearchResultVm : BaseViewModel
	{
		#region .ctor

		public SearchResultVm()
		{
			SearchResults = new ObservableCollection<FramePartWithReqIdVm>();

		} // .ctor

		#endregion // .ctor

		#region Public properties

      /// <summary>
      /// Массив найденных результатов поиска в архиве
      /// </summary>
		public ObservableCollection<FramePartWithReqIdVm> SearchResults { get; }

		#endregion // Public properties

		#region Public methods
      /// <summary>
      /// Метод добавления найденного результата в массив SearchResults с сохранением порядка элементов по времени
      /// </summary>
      /// <param name="element">VM найденного результата для последующего отображения на экране</param>
      /// <param name="isUseIndexator">Имело ли место видеоиндексирование</param>
      public void AddElement(FramePartWithReqIdVm element, bool isUseIndexator = false)
		{
			AddToElementSource(element);
		} // AddElement

      /// <summary>
      /// Метод удаления максимального (самого позднего) результата из SearchResults
      /// </summary>
      /// <returns>Время в формате DateTime для найденного результата</returns>
      public DateTime RemoveElementWithMaxTime()
      {
         if (!SearchResults.Any())
         {
            return DateTime.MaxValue;
         }

         if (SearchResults.Count == 1)
         {
            var elementWithMaxTime = SearchResults.First();
            SearchResults.RemoveAt(0);

            elementWithMaxTime.Dispose();

            return DateTime.MaxValue;
         }

         var index = GetElementWithMaxTime();
         var removingElement = SearchResults[index];
         SearchResults.RemoveAt(index);
         removingElement?.Dispose();

         index = GetElementWithMaxTime();

         return SearchResults[index].LocalTimestamp;
      }

      /// <summary>
      /// Метод очистки всех результатов поиска
      /// </summary>
      public void Clear()
      {
         foreach (var searchResult in SearchResults)
         {
            searchResult?.Dispose();
         }

         SearchResults.Clear();
      } // Clear
		#endregion // Public methods

		#region Private implementation

		private int GetElementWithMaxTime()
      {
         return SearchResults.IndexOf(
            SearchResults
               .OrderByDescending(e => e.LocalTimestamp)
               .FirstOrDefault()
         );
      }

      private void AddToElementSourceToPosition(FramePartWithReqIdVm element, int position)
      {
         element.SerialNumber = position + 1;
         SearchResults.Insert(position, element);

         var elementsToChange = SearchResults.ToList().GetRange(position + 1, SearchResults.Count - (position + 1));

         foreach (var elementToChange in elementsToChange)
         {
            elementToChange.SerialNumber++;
         }
      }

		private void AddToElementSource(FramePartWithReqIdVm element)
		{
			for (var i = SearchResults.Count - 1; i >= 0; i--)
			{
				var elementFromSource = SearchResults[i];

				if (element.LocalTimestamp >= elementFromSource.LocalTimestamp)
				{
					AddToElementSourceToPosition(element, i + 1);

					return;
				}
			}

			AddToElementSourceToPosition(element, 0);
		}

		[System.Diagnostics.Conditional("DEBUG")]
		private void AssertRightNumbers()
		{
			for (var i = 0; i < SearchResults.Count; i++)
			{
            var _ = SearchResults[i].SerialNumber;
			}
		}
		#endregion // Private implementation

	} // class SearchResultVm
}
