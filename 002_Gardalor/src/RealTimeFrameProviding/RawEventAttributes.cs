using System;

namespace Gardalor.RealTimeFrameProviding
{
  /// <summary>
  /// Event field metadata
  /// </summary>
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  public class EventFieldSaveable : Attribute
  {

    int order;
    bool isIndexable;

    public bool IsIndexable { get { return isIndexable; } set { isIndexable = value; } }

    public int Order { get { return order; } set { order = value; } }

    public EventFieldSaveable(int orderNum, bool indexable)
    {
      order = orderNum;
      isIndexable = indexable;
    }
  }

  /// <summary>
  /// Event representational name
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public class EventNameGUI : Attribute
  {

    string svalue;

    public string Value { get { return svalue; } set { svalue = value; } }

    public EventNameGUI(string name)
    {
      svalue = name;
    }
  }

  /// <summary>
  /// Event representational localized name. The value is a string id number from localization database.
  /// </summary>
  public class EventLocalizedNameGUI : EventNameGUI
  {
    public EventLocalizedNameGUI(string id)
      : base(id)
    {
    }
  }

  /// <summary>
  /// Event relation to database table
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public class EventDatabaseName : Attribute
  {

    string name;

    public string Name { get { return name; } set { name = value; } }

    public EventDatabaseName(string name)
    {
      this.name = name;
    }
  }

  /// <summary>
  /// Event system data logging trigger
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public abstract class ActionByDefault : Attribute
  {
    protected ActionByDefault()
    {
    }
  }

  /// <summary>
  /// Event system data logging trigger "システムログ"
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public class EventAddToClientLogByDefault : ActionByDefault
  {
    public EventAddToClientLogByDefault() { }
  }

  /// <summary>
  /// Event field representational name
  /// </summary>
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
  public class EventFieldNameGUI : Attribute
  {

    string svalue;

    public string Value { get { return svalue; } set { svalue = value; } }

    public EventFieldNameGUI(string name)
    {
      svalue = name;
    }
  }

  /// <summary>
  /// Event field representational localized name. The value is a string id number from localization database.
  /// </summary>
  public class EventFieldLocalizedNameGUI : EventFieldNameGUI
  {
    public EventFieldLocalizedNameGUI(string id)
      : base(id)
    {
    }
  }

  /// <summary>
  /// Event relation to database table
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public class EventDatabase : Attribute
  {

    EventArchiveDatabase database;

    public EventArchiveDatabase Database { get { return database; } set { database = value; } }

    public EventDatabase(EventArchiveDatabase db)
    {
      database = db;
    }
  }
}
