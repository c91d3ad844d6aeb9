/*
 * Carries archive event search requests and results between components, and builds lists of column
 * filters, sort orders and updates for queries over the archive. Every field of the serializable
 * Find...Options and Find...Result types is optional, and a missing archive type becomes Main
 * after deserialization, so payloads that lack fields still load. RawQueryOptions collects
 * comparison groups, and each group is numbered by a shared CompareOrder. RawQueryOptionsHelper
 * turns SelectedItems selections into such groups and adds nothing when everything is selected.
 * The SearchParams classes are unserialized counterparts that can be copied with a new start time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

using Gardalor.RealTimeFrameProviding;
using Gardalor.VideoAnalyticsServer;

using Newtonsoft.Json;

using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;

namespace Gardalor.Archiving
{
    [Serializable]
    [GardalorSerializable]
    public class FindSpecialEventsOptions
    {
			/// <summary>
			/// Every field is OptionalField, so a serialized payload that lacks any of them still
			/// deserializes, and that field keeps its type's default value.
			/// </summary>
			[OptionalField]
			private readonly SelectedItemsStrict<Guid> _selectedChannels;
			[OptionalField]
			private readonly Guid _selectedEventTypeId;
			[OptionalField]
			private readonly SelectedItems<EventCategories> _selectedCategories;
			[OptionalField]
			private readonly DateTime? _startTime;
			[OptionalField]
			private readonly DateTime? _finishTime;
			[OptionalField]
			private readonly bool _isSearchFromBegin;
			[OptionalField]
			private readonly int _offset;
			[OptionalField]
			private readonly int _limit;
			[OptionalField]
			private readonly string _comment;
			/// <summary>
			/// Not readonly, unlike its neighbours, because OnDeserializedMethod assigns it, and a
			/// readonly field cannot be assigned outside a constructor.
			/// </summary>
			[OptionalField]
			private ArchiveTypes _archiveType;
			[OptionalField]
			private readonly RawQueryOptions _queryOptions;
			[OptionalField]
			private readonly SelectedItemsStrict<Guid> _selectedEventTypeIds;
			[OptionalField]
			private readonly bool _needOptionalFields;
			[OptionalField]
			private readonly CubeSearchParams _cubeSearchParams;
			[OptionalField]
			private readonly bool _includeLongTermEvents;

			public SelectedItemsStrict<Guid> SelectedChannels
			{
				get { return _selectedChannels; }
			}

			public Guid SelectedEventTypeId
			{
				get { return _selectedEventTypeId; }
			}

			public SelectedItems<EventCategories> SelectedCategories
			{
				get { return _selectedCategories; }
			}

			public DateTime? StartTime
			{
				get { return _startTime; }
			}

			public DateTime? FinishTime
			{
				get { return _finishTime; }
			}

			public bool IsSearchFromBegin
			{
				get { return _isSearchFromBegin; }
			}

			public int Offset
			{
				get { return _offset; }
			}

			public int Limit
			{
				get { return _limit; }
			}

			public string Comment
			{
				get { return _comment; }
			}

			public ArchiveTypes ArchiveType
			{
				get { return _archiveType; }
			}

			public RawQueryOptions QueryOptions
			{
				get { return _queryOptions; }
			}

			public SelectedItemsStrict<Guid> SelectedEventTypeIds
			{
				get { return _selectedEventTypeIds; }
			}

			public bool NeedOptionalFields
			{
				get { return _needOptionalFields; }
			}

			public CubeSearchParams CubeSearchParams
			{
				get { return _cubeSearchParams; }
			}

			public bool IncludeLongTermEvents
			{
				get { return _includeLongTermEvents; }
			}

        /// <summary>
        /// Only the channel and category selections are checked for null. The query options, event
        /// type id list and cube parameters may be null, and offset and limit are stored without
        /// range checks.
        /// </summary>
        public FindSpecialEventsOptions(SelectedItemsStrict<Guid> selectedChannels, Guid selectedEventTypeId,
            SelectedItems<EventCategories> selectedCategories, DateTime? startTime, DateTime? finishTime,
            bool isSearchFromBegin, int offset, int limit, string comment, ArchiveTypes archiveType,
            RawQueryOptions queryOptions,
            bool needOptionalFields = true, SelectedItemsStrict<Guid> selectedEventTypeIds = null, CubeSearchParams cubeSearchParams = null, bool includeLongTermEvents = false)
        {
            if (selectedChannels == null)
            {
                throw new ArgumentNullException("selectedChannels");
            }
            if (selectedCategories == null)
            {
                throw new ArgumentNullException("selectedCategories");
            }

            _selectedChannels = selectedChannels;
            _selectedEventTypeId = selectedEventTypeId;
            _startTime = startTime;
            _finishTime = finishTime;
            _comment = comment;
            _selectedCategories = selectedCategories;
            _isSearchFromBegin = isSearchFromBegin;
            _offset = offset;
            _limit = limit;
            _archiveType = archiveType;
            _queryOptions = queryOptions;
            _selectedEventTypeIds = selectedEventTypeIds;
            _needOptionalFields = needOptionalFields;
            _cubeSearchParams = cubeSearchParams;
            _includeLongTermEvents = includeLongTermEvents;
        }

				/// <summary>
				/// A payload without the archive type field leaves it at the enum default. That
				/// value is replaced with Main, so such requests search the main archive.
				/// </summary>
				[OnDeserialized]
				private void OnDeserializedMethod(StreamingContext context)
				{
            if (_archiveType == default(ArchiveTypes)) _archiveType = ArchiveTypes.Main;
				}
	  }

    [Serializable]
    [GardalorSerializable]
    public class FindSpecialEventsResult
    {
        public DateTime? MinArchiveTime;
        public IArchiveEvent[] Events;

        /// <summary>
        /// The parameterless constructor gives an empty events array rather than null. The other
        /// constructor stores whatever array it receives, null included.
        /// </summary>
        public FindSpecialEventsResult()
        {
            MinArchiveTime = null;
            Events = new IArchiveEvent[0];
        }

        public FindSpecialEventsResult(DateTime? minArchiveTime, IArchiveEvent[] events)
        {
            MinArchiveTime = minArchiveTime;
            Events = events;
        }
    }

    [Serializable]
    [GardalorSerializable]
    public class FindUnifiedLogEventsOptions
    {
            /// <summary>
            /// As in FindSpecialEventsOptions, every field is OptionalField, and _archiveType is
            /// the only one that OnDeserializedMethod repairs.
            /// </summary>
            [OptionalField]
            private readonly SelectedItemsStrict<Guid> _selectedChannels;
            [OptionalField]
            private readonly SelectedItems<EventCategories> _selectedCategories;
            [OptionalField]
            private readonly DateTime? _startTime;
            [OptionalField]
            private readonly DateTime? _finishTime;
            [OptionalField]
            private readonly RawQueryOptions _queryOptions;
            [OptionalField]
            private readonly SelectedItems<EventInitiatorTypes> _selectedInitiatorTypes;
            [OptionalField]
            private readonly SelectedItems<Guid> _selectedInitiators;
            [OptionalField]
            private readonly SelectedItemsStrict<Guid> _selectedEventTypes;
            [OptionalField]
            private readonly bool _isSearchFromBegin;
            [OptionalField]
            private readonly int _offset;
            [OptionalField]
            private readonly int _limit;
            [OptionalField]
            private readonly string _comment;
            [OptionalField]
            private ArchiveTypes _archiveType;
            [OptionalField]
            private ComparisonType _typeAndCategoryComparisonType;
            [OptionalField]
            private readonly bool _includeLongTermEvents;
            [OptionalField]
            private readonly EventInitiatorFilter _eventInitiatorFilter;

            public SelectedItemsStrict<Guid> SelectedChannels
            {
                get { return _selectedChannels; }
            }

            public SelectedItems<EventCategories> SelectedCategories
            {
                get { return _selectedCategories; }
            }

            public DateTime? StartTime
            {
                get { return _startTime; }
            }

            public DateTime? FinishTime
            {
                get { return _finishTime; }
            }

            public RawQueryOptions QueryOptions
            {
                get { return _queryOptions; }
            }

            public SelectedItems<EventInitiatorTypes> SelectedInitiatorTypes
            {
                get { return _selectedInitiatorTypes; }
            }

            public SelectedItems<Guid> SelectedInitiators
            {
                get { return _selectedInitiators; }
            }

            public SelectedItemsStrict<Guid> SelectedEventTypes
            {
                get { return _selectedEventTypes; }
            }

            public bool IsSearchFromBegin
            {
                get { return _isSearchFromBegin; }
            }

            public int Offset
            {
                get { return _offset; }
            }

            public int Limit
            {
                get { return _limit; }
            }

            public string Comment
            {
                get { return _comment; }
            }

            public ArchiveTypes ArchiveType
            {
                get { return _archiveType; }
            }

            public ComparisonType TypeAndCategoryComparisonType
            {
                get { return _typeAndCategoryComparisonType; }
            }

            public bool IncludeLongTermEvents
            {
                get { return _includeLongTermEvents; }
            }

            /// <summary>
            /// Five selections must be non-null, or ArgumentNullException is thrown. The initiator
            /// filter and raw query options are optional and stored as given. Here the query
            /// options come last, while FindSpecialEventsOptions takes them before its optional
            /// parameters.
            /// </summary>
            public FindUnifiedLogEventsOptions(
                SelectedItemsStrict<Guid> selectedChannels,
                SelectedItems<EventCategories> selectedCategories, SelectedItemsStrict<Guid> selectedEventTypes,
                DateTime? startTime, DateTime? finishTime,
                SelectedItems<EventInitiatorTypes> selectedInitiatorTypes, SelectedItems<Guid> selectedInitiators,
                bool isSearchFromBegin,
                int offset, int limit, string comment, ArchiveTypes archiveType,
                ComparisonType typeAndCategoryComparisonType = ComparisonType.And,
                bool includeLongTermEvents = false, EventInitiatorFilter eventInitiatorFilter = null,
                RawQueryOptions rawQueryOptions = null)
            {
                ArgumentNullException.ThrowIfNull(selectedChannels);
                ArgumentNullException.ThrowIfNull(selectedCategories);
                ArgumentNullException.ThrowIfNull(selectedInitiatorTypes);
                ArgumentNullException.ThrowIfNull(selectedInitiators);
                ArgumentNullException.ThrowIfNull(selectedEventTypes);

                _startTime = startTime;
                _finishTime = finishTime;
                _selectedChannels = selectedChannels;
                _comment = comment;
                _selectedCategories = selectedCategories;
                _selectedInitiatorTypes = selectedInitiatorTypes;
                _selectedInitiators = selectedInitiators;
                _selectedEventTypes = selectedEventTypes;
                _isSearchFromBegin = isSearchFromBegin;
                _offset = offset;
                _limit = limit;
                _archiveType = archiveType;
                _typeAndCategoryComparisonType = typeAndCategoryComparisonType;
                _includeLongTermEvents = includeLongTermEvents;
                _queryOptions = rawQueryOptions;
                _eventInitiatorFilter = eventInitiatorFilter;
            }

            public EventInitiatorFilter EventInitiatorFilter
            {
                get { return _eventInitiatorFilter; }
            }

            [OnDeserialized]
            private void OnDeserializedMethod(StreamingContext context)
            {
                // Same repair as in FindSpecialEventsOptions: an unset archive type becomes Main.
                if (_archiveType == default(ArchiveTypes)) _archiveType = ArchiveTypes.Main;
            }
    }

    [Serializable]
    [GardalorSerializable]
    public class FindUnifiedLogEventsResult
    {
        /// <summary>
        /// A payload missing either field leaves it null, not an empty array.
        /// </summary>
        [OptionalField]
        public readonly DateTime? MinArchiveTime;
        [OptionalField]
        public readonly IArchiveEventWithInitiator[] EventsWithInitiator;

        /// <summary>
        /// Starts with an empty array, so readers of a default result need not check for null.
        /// </summary>
        public FindUnifiedLogEventsResult()
        {
            MinArchiveTime = null;
            EventsWithInitiator = new IArchiveEventWithInitiator[0];
        }

        public FindUnifiedLogEventsResult(DateTime? minArchiveTime, IArchiveEventWithInitiator[] eventsWithInitiator)
        {
            MinArchiveTime = minArchiveTime;
            EventsWithInitiator = eventsWithInitiator;
        }
    }

    [Serializable]
    [GardalorSerializable]
    public class RawChannelInfo
    {
        /// <summary>
        /// Immutable after construction; none of the three values is validated.
        /// </summary>
        public readonly Guid Id;
        public readonly string Name;
        public readonly string Ip;

        public RawChannelInfo(Guid id, string name, string ip)
        {
            Id = id;
            Name = name;
            Ip = ip;
        }
    }



    public static class ArchiveDbDataComparisonTypesExtensions
    {
        /// <summary>
        /// True only for In and NotIn, the two types that AddMultiItemComparison accepts.
        /// </summary>
        public static bool IsMultiItemComparison(this ArchiveDbDataComparisonTypes comparisonType)
        {
            return comparisonType == ArchiveDbDataComparisonTypes.In || comparisonType == ArchiveDbDataComparisonTypes.NotIn;
        }
    }

    [Serializable]
    [GardalorSerializable]
    public class RawQueryOptionsItem
    {
        /// <summary>
        /// CompareOrder is the number of the group this item belongs to; every item added in one
        /// AddComparison call shares it.
        /// </summary>
        public int ColIndex;
        public ArchiveDbDataComparisonTypes DbDataComparisonTypes;
        public object Data;
        public int CompareOrder;

        public RawQueryOptionsItem(int colIndex, ArchiveDbDataComparisonTypes dbDataComparisonTypes,
                                    object data, int order)
        {
            ColIndex = colIndex;
            DbDataComparisonTypes = dbDataComparisonTypes;
            Data = data;
            CompareOrder = order;
        }

        /// <summary>
        /// Maps each comparison type to its SQL-style operator text. Any value not listed throws
        /// ArgumentException without a message, and DbDataComparisonTypesString inherits that
        /// behaviour.
        /// </summary>
        public static string GetStringByDbDataComparisonTypes(ArchiveDbDataComparisonTypes types)
        {
            switch (types)
            {
                case ArchiveDbDataComparisonTypes.Smaller: return "<";
                case ArchiveDbDataComparisonTypes.SmallerOrEqual: return "<=";
                case ArchiveDbDataComparisonTypes.Equal: return "=";
                case ArchiveDbDataComparisonTypes.BiggerOrEqual: return ">=";
                case ArchiveDbDataComparisonTypes.Bigger: return ">";
                case ArchiveDbDataComparisonTypes.NotEqual: return "<>";
                case ArchiveDbDataComparisonTypes.Like: return "LIKE";
                case ArchiveDbDataComparisonTypes.InRangeInclusive: return "";
                case ArchiveDbDataComparisonTypes.Containing: return "CONTAINING";
                case ArchiveDbDataComparisonTypes.BitwiseAnd: return "&";
                case ArchiveDbDataComparisonTypes.In: return "IN";
                case ArchiveDbDataComparisonTypes.NotIn: return "NOT IN";
                default: throw new ArgumentException();
            }
        }

        public string DbDataComparisonTypesString
        {
            get
            {
                return GetStringByDbDataComparisonTypes(this.DbDataComparisonTypes);
            }
        }
    }

    [Serializable]
    [GardalorSerializable]
    public class RawQueryOptions
    {
        /// <summary>
        /// Null means no limit or offset has been set.
        /// </summary>
        public int? Limit;
        public int? Offset;

        /// <summary>
        /// Maps a column index to true for ascending order. There is one entry per column, and
        /// later AddOrderBy calls overwrite it.
        /// </summary>
        public Dictionary<int, bool> OrderByMap = new Dictionary<int, bool>();
        /// <summary>
        /// Maps a column index to the value to write; AddUpdate keeps one value per column.
        /// </summary>
        public Dictionary<int, object> UpdateMap = new Dictionary<int, object>();

        /// <summary>
        /// Nested option sets. ComparisonsCount does not count them, and Clear does not empty them.
        /// </summary>
        public List<List<RawQueryOptions>> ComplexComparisons = new List<List<RawQueryOptions>>();
        /// <summary>
        /// Each inner list is one comparison group whose items share one CompareOrder.
        /// </summary>
        public List<List<RawQueryOptionsItem>> Comparisons = new List<List<RawQueryOptionsItem>>();

        /// <summary>
        /// The next group number to hand out. After N non-empty AddComparison calls since Clear, it
        /// equals N.
        /// </summary>
        private int _maxCompareOrder = 0;

        /// <summary>
        /// Resets the counter, Limit, comparison groups and ordering, so group numbers start again
        /// at 0. Offset, UpdateMap and ComplexComparisons keep their contents.
        /// </summary>
        public void Clear()
        {
            this._maxCompareOrder = 0;
            this.Limit = null;

            this.Comparisons.Clear();
            this.OrderByMap.Clear();
        }

        public void AddRawQueryOptions(List<RawQueryOptions> rawQueryOptions)
        {
            this.ComplexComparisons.Add(rawQueryOptions);
        }

        /// <summary>
        /// Adds a one-item group. The post-increment gives the first group order 0, the second
        /// order 1, and so on.
        /// </summary>
        public void AddComparison(int colIndex, ArchiveDbDataComparisonTypes dbDataComparisonTypes, object data)
        {
            List<RawQueryOptionsItem> l = new List<RawQueryOptionsItem>()
                                          {
                                              new RawQueryOptionsItem(colIndex, dbDataComparisonTypes, data, _maxCompareOrder++)
                                          };
            this.Comparisons.Add(l);
        }

        /// <summary>
        /// All three lists must be non-null and of equal length, otherwise ArgumentException is
        /// thrown. The items form one group that shares the current order, and the counter advances
        /// once afterwards. Empty lists return before that, so no order number is skipped and
        /// ComparisonsCount stays equal to the number of groups.
        /// </summary>
        public void AddComparison(List<int> colsList,
                                  List<ArchiveDbDataComparisonTypes> comparisonTypesList,
                                  List<object> dataList)
        {
            if (colsList == null || comparisonTypesList == null || dataList == null ||
                colsList.Count != comparisonTypesList.Count || colsList.Count != dataList.Count)
            {
                throw new ArgumentException();
            }

            if (colsList.Count == 0)
            {
                return;
            }

            List<RawQueryOptionsItem> l = new List<RawQueryOptionsItem>();
            for (int i = 0; i < colsList.Count; ++i)
            {
                l.Add(new RawQueryOptionsItem(colsList[i], comparisonTypesList[i], dataList[i], _maxCompareOrder));
            }
            this.Comparisons.Add(l);
            _maxCompareOrder++;
        }

        /// <summary>
        /// Adds or replaces the direction for a column, so only the last call for each column
        /// counts.
        /// </summary>
        public void AddOrderBy(int colIndex, bool isAscending)
        {
            if (!this.OrderByMap.ContainsKey(colIndex))
            {
                this.OrderByMap.Add(colIndex, isAscending);
            }
            else
            {
                this.OrderByMap[colIndex] = isAscending;
            }
        }

        /// <summary>
        /// Follows the same add-or-replace rule as AddOrderBy.
        /// </summary>
        public void AddUpdate(int colIndex, object value)
        {
            if (!this.UpdateMap.ContainsKey(colIndex))
            {
                this.UpdateMap.Add(colIndex, value);
            }
            else
            {
                this.UpdateMap[colIndex] = value;
            }
        }

        /// <summary>
        /// Returns the counter, not Comparisons.Count. The two match only while groups are added
        /// through AddComparison, since Comparisons itself is public.
        /// </summary>
        public int ComparisonsCount
        {
            get
            {
                return _maxCompareOrder;
            }
        }

        public int OrderCount
        {
            get
            {
                return this.OrderByMap.Count;
            }
        }

        /// <summary>
        /// Searches linearly for the group whose first item carries the given order. An unknown
        /// index returns a new empty list, never null. Example: after AddComparison(1, Equal, x)
        /// and AddComparison(2, Like, y), GetComparison(1) returns the group for column 2.
        /// </summary>
        public List<RawQueryOptionsItem> GetComparison(int comparisonIndex)
        {
            for (int i = 0; i < this.Comparisons.Count; ++i)
            {
                if (this.Comparisons[i].Count > 0 && this.Comparisons[i][0].CompareOrder == comparisonIndex)
                {
                    return this.Comparisons[i];
                }
            }
            return new List<RawQueryOptionsItem>();
        }
    }

    public static class RawQueryOptionsHelper
    {
        /// <summary>
        /// Does nothing when everything is selected. Otherwise each selected value becomes one item
        /// with the same column and comparison type, and all of them form one group. For values A
        /// and B on column 3 with Equal, this adds one two-item group under a single order. A
        /// selection that is empty but not All adds no group, because the list overload returns on
        /// empty input.
        /// </summary>
        public static void AddComparison<T>(RawQueryOptions queryOptions, int columnIndex, ArchiveDbDataComparisonTypes comparisonType, SelectedItems<T> selectedItems)
        {
            if (selectedItems.All)
            {
                return;
            }

            // Values are boxed to object because the list overload takes List<object>.
            var items = selectedItems.Items.Cast<object>().ToList();

            var columnIndexes = new List<int>();
            var comparisonTypes = new List<ArchiveDbDataComparisonTypes>();
            var valueIndexes = new List<object>();

            foreach (var value in items)
            {
                columnIndexes.Add(columnIndex);
                comparisonTypes.Add(comparisonType);
                valueIndexes.Add(value);
            }

            queryOptions.AddComparison(columnIndexes, comparisonTypes, valueIndexes);
        }

        /// <summary>
        /// Returns before checking the comparison type when everything or nothing is selected, so
        /// an unsupported type throws only when there are values. Otherwise it adds a one-item
        /// group whose Data is a List&lt;object&gt; of every selected value. For example, values A,
        /// B and C become one In item holding [A, B, C].
        /// </summary>
        public static void AddMultiItemComparison<T>(RawQueryOptions queryOptions, int columnIndex, ArchiveDbDataComparisonTypes comparisonType, SelectedItems<T> selectedItems)
        {
            if (selectedItems.All || !selectedItems.Items.Any())
            {
                return;
            }

            if (!comparisonType.IsMultiItemComparison())
            {
                throw new ArgumentException("Only 'IN' and 'NOT IN' comparisons are supported!", nameof(comparisonType));
            }

            // The collection initializer adds the whole value list as a single element, not its
            // values one by one.
            List<object> valueIndexes = new List<object> { selectedItems.Items.Cast<object>().ToList() };
            List<int> columnIndexes = new List<int> { columnIndex };
            List<ArchiveDbDataComparisonTypes> comparisonTypes = new List<ArchiveDbDataComparisonTypes> { comparisonType };

            queryOptions.AddComparison(columnIndexes, comparisonTypes, valueIndexes);
        }

        /// <summary>
        /// Passes the parameters' three lists straight through, so null or unequal lists throw
        /// ArgumentException from RawQueryOptions.AddComparison.
        /// </summary>
        public static void AddComparison(RawQueryOptions queryOptions, ComparisonParameters comparisonParameters)
        {
            queryOptions.AddComparison(comparisonParameters.ColumnIndexes, comparisonParameters.ComparisonTypes, comparisonParameters.ValueIndexes);
        }
    }

    /// <summary>
    /// An unserialized counterpart of FindSpecialEventsOptions without the archive type, cube
    /// parameters or long-term flag. Its constructor applies the same two null checks.
    /// </summary>
    public class SpecialEventsSearchParams
    {
        public readonly SelectedItemsStrict<Guid> SelectedChannels;
        public readonly Guid SelectedEventTypeId;
        public readonly SelectedItems<EventCategories> SelectedCategories;
        public readonly DateTime? StartTime;
        public readonly DateTime? FinishTime;
        public readonly bool IsSearchFromBegin;
        public readonly int Offset;
        public readonly int Limit;
        public readonly string Comment;
        public readonly RawQueryOptions QueryOptions;
        public readonly SelectedItemsStrict<Guid> SelectedEventTypeIds;
        public readonly bool NeedOptionalFields;

        public SpecialEventsSearchParams(SelectedItemsStrict<Guid> selectedChannels, Guid selectedEventTypeId, 
            SelectedItems<EventCategories> selectedCategories, DateTime? startTime, DateTime? finishTime,
            bool isSearchFromBegin, int offset, int limit, string comment, RawQueryOptions queryOptions, 
            bool needOptionalFields = true, SelectedItemsStrict<Guid> selectedEventTypeIds = null)
        {
            if (selectedChannels == null)
            {
                throw new ArgumentNullException("selectedChannels");
            }
            if (selectedCategories == null)
            {
                throw new ArgumentNullException("selectedCategories");
            }

            SelectedChannels = selectedChannels;
            SelectedEventTypeId = selectedEventTypeId;
            StartTime = startTime;
            FinishTime = finishTime;
            Comment = comment;
            SelectedCategories = selectedCategories;
            IsSearchFromBegin = isSearchFromBegin;
            Offset = offset;
            Limit = limit;
            QueryOptions = queryOptions;
            SelectedEventTypeIds = selectedEventTypeIds;
            NeedOptionalFields = needOptionalFields;
        }

        /// <summary>
        /// Copies every value except StartTime, which becomes beginDateTime. Reference members such
        /// as QueryOptions and the selections are shared, so changing them through the copy also
        /// changes the original.
        /// </summary>
        public SpecialEventsSearchParams GetParamsCopyWithNewBeginTime(DateTime beginDateTime)
        {
            return new SpecialEventsSearchParams(SelectedChannels, SelectedEventTypeId, SelectedCategories,
                beginDateTime, FinishTime, IsSearchFromBegin, Offset, Limit, Comment,
                QueryOptions, NeedOptionalFields, SelectedEventTypeIds);
        }
    }

    public class UnifiedLogEventsSearchParams
    {
        public readonly SelectedItemsStrict<Guid> SelectedChannels;
        public readonly SelectedItems<EventCategories> SelectedCategories;
        public readonly DateTime? StartTime;
        public readonly DateTime? FinishTime;
        public readonly SelectedItems<EventInitiatorTypes> SelectedInitiatorTypes;
        public readonly SelectedItems<Guid> SelectedInitiators;
        public readonly SelectedItemsStrict<Guid> SelectedEventTypes;
        public readonly bool IsSearchFromBegin;
        public readonly int Offset;
        public readonly int Limit;
        public readonly string Comment;
        public readonly ComparisonType TypeAndCategoryComparisonType;

        public readonly EventInitiatorFilter EventInitiatorFilter;

        /// <summary>
        /// Used by the shorter constructor, which also sets the offset to 0.
        /// </summary>
        private const int DefaultLimit = 100;

        public UnifiedLogEventsSearchParams(SelectedItemsStrict<Guid> selectedChannels,
                SelectedItems<EventCategories> selectedCategories, SelectedItemsStrict<Guid> selectedEventTypes,
                DateTime? startTime, DateTime? finishTime,
                 SelectedItems<EventInitiatorTypes> selectedInitiatorTypes, SelectedItems<Guid> selectedInitiators,
                bool isSearchFromBegin, int offset, int limit, string comment = null, 
                ComparisonType typeAndCategoryComparisonType = ComparisonType.And, EventInitiatorFilter eventInitiatorFilter = null)
        {
            // Requires the same selections as FindUnifiedLogEventsOptions. This type has no
            // archive type, long-term flag or raw query options.
            ArgumentNullException.ThrowIfNull(selectedChannels);
            ArgumentNullException.ThrowIfNull(selectedCategories);
            ArgumentNullException.ThrowIfNull(selectedInitiatorTypes);
            ArgumentNullException.ThrowIfNull(selectedInitiators);
            ArgumentNullException.ThrowIfNull(selectedEventTypes);

            StartTime = startTime;
            FinishTime = finishTime;
            SelectedChannels = selectedChannels;
            Comment = comment;
            SelectedCategories = selectedCategories;
            SelectedInitiatorTypes = selectedInitiatorTypes;
            SelectedInitiators = selectedInitiators;
            SelectedEventTypes = selectedEventTypes;
            IsSearchFromBegin = isSearchFromBegin;
            Offset = offset;
            Limit = limit;
            TypeAndCategoryComparisonType = typeAndCategoryComparisonType;
            EventInitiatorFilter = eventInitiatorFilter;
        }

        /// <summary>
        /// Starts at offset 0 with a limit of DefaultLimit (100), no comment, ComparisonType.And
        /// and no initiator filter.
        /// </summary>
        public UnifiedLogEventsSearchParams(SelectedItemsStrict<Guid> selectedChannels,
                SelectedItems<EventCategories> selectedCategories, SelectedItemsStrict<Guid> selectedEventTypes,
                DateTime? startTime, DateTime? finishTime,
                SelectedItems<EventInitiatorTypes> selectedInitiatorTypes, SelectedItems<Guid> selectedInitiators,
                bool isSearchFromBegin)
            : this(selectedChannels, selectedCategories, selectedEventTypes, startTime, finishTime,
                selectedInitiatorTypes, selectedInitiators, isSearchFromBegin, 0, DefaultLimit)
        {
        }

        /// <summary>
        /// Like the special-events copy: only StartTime changes, and the selections and initiator
        /// filter are shared rather than duplicated.
        /// </summary>
        public UnifiedLogEventsSearchParams GetParamsCopyWithNewBeginTime(DateTime beginDateTime)
        {
            return new UnifiedLogEventsSearchParams(SelectedChannels, SelectedCategories,
                SelectedEventTypes, beginDateTime, FinishTime, SelectedInitiatorTypes, SelectedInitiators,
                IsSearchFromBegin, Offset, Limit, Comment, TypeAndCategoryComparisonType, EventInitiatorFilter);
        }
    }
}
