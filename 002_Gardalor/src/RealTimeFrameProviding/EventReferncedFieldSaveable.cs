/*
 * Attribute that tags a field with a table name; at most one per field, and subclasses inherit it.
 */
using System;

namespace Gardalor.RealTimeFrameProviding
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class EventReferncedFieldSaveable : Attribute
    {
        public EventReferncedFieldSaveable(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; set; }
    }
}
