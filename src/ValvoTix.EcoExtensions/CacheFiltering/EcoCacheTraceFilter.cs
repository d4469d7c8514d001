namespace ValvoTix.EcoExtensions.CacheFiltering
{
  using System;
  using System.Diagnostics;
  using System.ComponentModel;

  using Eco.Cache;
  using Eco.DataRepresentation;
  using Eco.Gateway;
  using Eco.Gateway.Common;
  using Eco.Handles;
  using Eco.Globalization;
  using Eco.ObjectImplementation;
  using Eco.UmlRt;

  /// <summary>
  /// A sample and simple ICacheFilter that traces calls to selected methods of the ICache interface
  /// by writing these to the Output window. Tracing each call can be togged off and on individually.
  /// </summary>
  public class EcoCacheTraceFilter : ChainedCacheBase, ICacheFilter
  {
    /// <summary>
    /// Flag denoting whether the filter is active.
    /// </summary>
    private bool enabled;
    
    /// <summary>
    /// Flags specifying which ECO calls to trace.
    /// </summary>
    private TraceFlags traceFlags;

    /// <summary>
    /// Custom message prefix used within the Output window. This
    /// can be used to filter messages from several trace filters.
    /// </summary>
    private string messagePrefix;

    /// <summary>
    /// Custom message category used within the Output window. 
    /// </summary>
    private string messageCategory;

    /// <summary>
    /// The constructor initializes the Enabled property to true,
    /// the MessageCategory to "ECO", the MessagePrefix to the empty string 
    /// and the TraceFlags property to a new TraceFlags instance.
    /// </summary>
    public EcoCacheTraceFilter()
      : base()
    {
      // Set through the property, which only stores the field; this matches the DefaultValue(true)
      // on Enabled.
      Enabled = true;

      MessageCategory = "ECO";

      // With an empty prefix, OutputTrace writes the text without a parenthesised prefix.
      MessagePrefix = "";

      // Each filter gets its own TraceFlags, so filters in one chain can trace different calls.
      traceFlags = new TraceFlags();
    }

    /// <summary>
    /// Exposes the NextCache property of the base class through the ICacheFilter interface,
    /// so that the cache filter plugin can link this filter into its chain.
    /// </summary>
    ICache ICacheFilter.NextCache
    {
      set
      {
        // ICacheFilter declares only a setter, so this explicit implementation routes the plugin's
        // assignment to the inherited NextCache.
        this.NextCache = value;
      }
    }

    /// <summary>
    /// Traces a text to the Output window.
    /// </summary>
    private void OutputTrace(string text)
    {
      // Built on every call, so a prefix changed at run time applies to the next trace.
      string prefix = "";

      // A null prefix also passes this test and yields "() ". Example: prefix "P1" gives "(P1)
      // DestroyObject(locator)".
      if (MessagePrefix != "")
        prefix = "(" + MessagePrefix + ") ";

      // Trace.WriteLine goes to every registered trace listener with the category in front of the
      // message. These calls are compiled in only when the TRACE symbol is defined.
      System.Diagnostics.Trace.WriteLine(prefix + text, MessageCategory);
    }

    //
    // Filter overrides
    //

    public override Eco.Cache.Locator[] GetAllLocators()
    {
      // Only the members overridden below are traced; other ICache calls produce no output.
      // Getters call the next cache first so that the result can be traced. If that call throws,
      // nothing is written.
      Locator[] value = base.GetAllLocators();

      // Example: 12 locators gives "GetAllLocators returned 12 locators", and a null array is
      // written as null.
      if (enabled && this.TraceFlags.GetAllLocators)
        OutputTrace("GetAllLocators returned " + (value == null ? "null" : value.Length.ToString()) + " locators");

      return value;
    }

    public override Locator GetEnsuredLocatorById(ObjectId objectId)
    {
      Locator value = base.GetEnsuredLocatorById(objectId);
      // objectId is dereferenced only when tracing. A null id therefore throws here only with this
      // flag on, after the lookup has already run.
      if (enabled && this.TraceFlags.GetEnsuredLocatorById)
        OutputTrace("GetEnsuredLocatorById(objectId=" + objectId.ToString() + ") returned " + (value == null ? "null" : "locator"));

      return value;
    }

    public override Locator GetLocatorById(ObjectId objectId)
    {
      Locator value = base.GetLocatorById(objectId);
      if (enabled && this.TraceFlags.GetLocatorById)
        OutputTrace("GetLocatorById(objectId=" + objectId.ToString() + ") returned " + (value == null ? "null" : "locator"));

      return value;
    }


    public override ObjectId GetIdByLocator(Locator locator)
    {
      ObjectId value = base.GetIdByLocator(locator);
      // Unlike the other lookups, this writes the id itself rather than only whether one was
      // found.
      if (enabled && this.TraceFlags.GetIdByLocator)
        OutputTrace("GetIdByLocator(locator) returned " + (value == null ? "null" : value.ToString()));

      return value;
    }

    public override Locator CreateNewObject(IClass classifier)
    {
      Locator value = base.CreateNewObject(classifier);
      // Only the class name is traced. A null classifier throws here, after the next cache has
      // already created the object.
      if (enabled && this.TraceFlags.CreateNewObject)
        OutputTrace("CreateNewObject(classifier=" + classifier.Name + ") returned " + (value == null ? "null" : "locator"));

      return value;
    }

    public override IClass GetUmlClass(Locator locator)
    {
      IClass value = base.GetUmlClass(locator);
      if (enabled && this.TraceFlags.GetUmlClass)
        OutputTrace("GetUmlClass(locator) returned " + (value == null ? "null" : value.Name));

      return value;
    }

    public override ExistenceState GetExistenceState(Locator locator)
    {
      ExistenceState value = base.GetExistenceState(locator);
      // Enum states are written by name through ToString.
      if (enabled && this.TraceFlags.GetExistenceState)
        OutputTrace("GetExistenceState(locator) returned " + value.ToString());

      return value;
    }

    public override PersistenceState GetPersistenceState(Locator locator)
    {
      PersistenceState value = base.GetPersistenceState(locator);
      if (enabled && this.TraceFlags.GetPersistenceState)
        OutputTrace("GetPersistenceState(locator) returned " + value.ToString());

      return value;
    }

    public override bool IsPersistent(Locator locator)
    {
      bool value = base.IsPersistent(locator);
      if (enabled && this.TraceFlags.IsPersistent)
        OutputTrace("IsPersistent(locator) returned " + value.ToString());

      return value;
    }

    public override int GetTimestamp(Locator locator)
    {
      int value = base.GetTimestamp(locator);
      if (enabled && this.TraceFlags.GetTimestamp)
        OutputTrace("GetTimeStamp(locator) returned " + value.ToString());

      return value;
    }

    public override int GetCurrentOrderNo(Locator locator, IStructuralFeature structuralFeature)
    {
      int value = base.GetCurrentOrderNo(locator, structuralFeature);
      // structuralFeature.Name is read only when tracing, so the same null rule applies as for the
      // id lookups.
      if (enabled && this.TraceFlags.GetCurrentOrderNo)
        OutputTrace("GetCurrentOrderNo(locator, structuralFeature=" + structuralFeature.Name + ") returned " + value.ToString());

      return value;
    }

    public override PersistenceState 
      GetMemberPersistenceState(Locator locator, IStructuralFeature structuralFeature)
    {
      PersistenceState value = base.GetMemberPersistenceState(locator, structuralFeature);
      if (enabled && this.TraceFlags.GetMemberPersistenceState)
        OutputTrace("GetMemberPersistenceState(locator, structuralFeature=" + structuralFeature.Name + ") returned " 
          + value.ToString());

      return value;
    }

    public override object GetCurrentValue(Locator locator, IStructuralFeature structuralFeature)
    {
      object value = base.GetCurrentValue(locator, structuralFeature);
      // The value's own ToString is used, so the text depends on its type; a null value is written
      // as null.
      if (enabled && this.TraceFlags.GetCurrentValue)
        OutputTrace("GetCurrentValue(locator, structuralFeature=" + structuralFeature.Name + ") returned "
          + (value == null ? "null" : value.ToString()));

      return value;
    }

    public override object GetFetchedValue(Locator locator, IStructuralFeature structuralFeature)
    {
      object value = base.GetFetchedValue(locator, structuralFeature);
      if (enabled && this.TraceFlags.GetFetchedValue)
        OutputTrace("GetFetchedValue(locator, structuralFeature=" + structuralFeature.Name + ") returned "
          + (value == null ? "null" : value.ToString()));

      return value;
    }

    public override void SetCurrentValue(Locator locator, IStructuralFeature structuralFeature, object value)
    {
      // Setters trace before forwarding, so a call is logged even if the next cache then throws.
      if (enabled && this.TraceFlags.SetCurrentValue)
        OutputTrace("SetCurrentValue(locator, structuralFeature=" + structuralFeature.Name + ", value="
          + (value == null ? "null" : value.ToString()) + ")");

      // Arguments and results are always passed on unchanged; this filter only observes.
      base.SetCurrentValue(locator, structuralFeature, value);
    }

    public override void ApplyTranslationList(IdTranslationList idTranslationList)
    {
      // Only the count is written, not the translations. A null list throws here when this flag is
      // on.
      if (enabled && this.TraceFlags.ApplyTranslationList)
        OutputTrace("ApplyTranslationList([" + idTranslationList.Count.ToString() + " items])");

      base.ApplyTranslationList(idTranslationList);
    }

    public override void DestroyObject(Locator locator)
    {
      // Locators are not printed in any of these traces, only the call itself.
      if (enabled && this.TraceFlags.DestroyObject)
        OutputTrace("DestroyObject(locator)");

      base.DestroyObject(locator);
    }

    public override void SetExistenceState(Locator locator, ExistenceState value)
    {
      if (enabled && this.TraceFlags.SetExistenceState)
        OutputTrace("SetExistenceState(locator, value=" + value.ToString() + ")");

      base.SetExistenceState(locator, value);
    }

    public override void SetPersistenceState(Locator locator, PersistenceState value)
    {
      if (enabled && this.TraceFlags.SetPersistenceState)
        OutputTrace("SetPersistenceState(locator, value=" + value.ToString() + ")");

      base.SetPersistenceState(locator, value);
    }

    public override void SetTimestamp(Locator locator, int value)
    {
      if (enabled && this.TraceFlags.SetTimestamp)
        OutputTrace("SetTimeStamp(locator, value=" + value.ToString() + ")");

      base.SetTimestamp(locator, value);
    }

    public override void SetCurrentOrderNo(Locator locator, IStructuralFeature structuralFeature, int orderNo)
    {
      if (enabled && this.TraceFlags.SetCurrentOrderNo)
        OutputTrace("SetCurrentOrderNo(locator, structuralFeature=" + structuralFeature.Name + ", orderNo="
          + orderNo.ToString() + ")");

      // SetCurrentOrderNo and SetCurrentAndFetchedOrderNo have separate flags, and only the first
      // is on by default.
      base.SetCurrentOrderNo(locator, structuralFeature, orderNo);
    }

    public override void SetCurrentAndFetchedOrderNo(Locator locator, IStructuralFeature structuralFeature, int orderNo)
    {
      if (enabled && this.TraceFlags.SetCurrentAndFetchedOrderNo)
        OutputTrace("SetCurrentAndFetchedOrderNo(locator, structuralFeature=" + structuralFeature.Name + ", orderNo="
          + orderNo.ToString() + ")");

      base.SetCurrentAndFetchedOrderNo(locator, structuralFeature, orderNo);
    }

    public override void SetMemberPersistenceState(Locator locator, IStructuralFeature structuralFeature, 
      PersistenceState value)
    {
      if (enabled && this.TraceFlags.SetMemberPersistenceState)
        OutputTrace("SetMemberPersistenceState(locator, structuralFeature=" + structuralFeature.Name + ", value="
          + value.ToString() + ")");

      base.SetMemberPersistenceState(locator, structuralFeature, value);
    }

    public override void SetFetchedValue(Locator locator, IStructuralFeature structuralFeature, object value)
    {
      if (enabled && this.TraceFlags.SetFetchedValue)
        OutputTrace("SetFetchedValue(locator, structuralFeature=" + structuralFeature.Name + ", value="
          + (value == null ? "null" : value.ToString()) + ")");

      base.SetFetchedValue(locator, structuralFeature, value);
    }

    public override void SetCurrentAndFetchedValue(Locator locator, IStructuralFeature structuralFeature, object value)
    {
      if (enabled && this.TraceFlags.SetCurrentAndFetchedValue)
        OutputTrace("SetCurrentAndFetchedValue(locator, structuralFeature=" + structuralFeature.Name + ", value="
          + (value == null ? "null" : value.ToString()) + ")");

      // This has its own flag, off by default, so it is not covered by SetCurrentValue or
      // SetFetchedValue tracing.
      base.SetCurrentAndFetchedValue(locator, structuralFeature, value);
    }
    
    /// <summary>
    /// Turns on and off the filter.
    /// </summary>
    [DefaultValue(true)]
    public bool Enabled
    {
      get { return enabled; }

      // Turning this off stops only the writing; calls still pass through to the next cache.
      set { enabled = value; }
    }

    /// <summary>
    /// Allows deciding a custom message prefix that will outputted to the Output window
    /// to help locating specific trace messages.
    /// </summary>
    public string MessagePrefix
    {
      get { return messagePrefix; }

      // Null and empty are both accepted; OutputTrace writes them differently.
      set { messagePrefix = value; }
    }

    /// <summary>
    /// Allows deciding a custom message category that is shown within the Output window.
    /// ie "ECO" (default).
    /// </summary>
    [DefaultValue("ECO")]
    public string MessageCategory
    {
      get { return messageCategory; }

      // Passed as the Trace category. A null category writes the message without one.
      set { messageCategory = value; }
    }

    /// <summary>
    /// A TraceFlags intance that specifies which ECO method calls should be traced.
    /// </summary>
    /// <seealso cref="TraceFlags"/>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public TraceFlags TraceFlags
    {
      // Content serialization writes the individual flags into the instance made by the
      // constructor.
      get { return traceFlags; }

      // Null is accepted, but every override reads a flag from it when enabled, so it must be set
      // while the filter is enabled.
      set { traceFlags = value; }
    }
  }

  /// <summary>
  /// The TraceFlags lets text messages corresponding to calls made towards the cache
  /// shown below in the output window.
  /// 
  /// You can enable only the methods of interrest to you; each flag has its own default value.
  /// </summary>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class TraceFlags
  {
    #region Fields

    /// <summary>
    /// Each initializer must match the DefaultValue on its property, since the designer writes only
    /// the flags that differ from it. Seven flags are on by default: CreateNewObject,
    /// GetCurrentValue, SetCurrentValue, DestroyObject, SetExistenceState, SetPersistenceState and
    /// SetCurrentOrderNo.
    /// </summary>
    private bool getAllLocators = false;
    private bool getEnsuredLocatorById = false;
    private bool getLocatorById = false;
    private bool getIdByLocator = false;
    private bool createNewObject = true;
    private bool getUmlClass = false;
    private bool getExistenceState = false;
    private bool getPersistenceState = false;
    private bool isPersistent = false;
    private bool getTimestamp = false;
    private bool getCurrentOrderNo = false;
    private bool getMemberPersistenceState = false;
    /// <summary>
    /// GetCurrentValue is the only getter that is traced by default.
    /// </summary>
    private bool getCurrentValue = true;
    private bool getFetchedValue = false;
    private bool setCurrentValue = true;
    private bool applyTranslationList = false;
    private bool destroyObject = true;
    private bool setExistenceState = true;
    private bool setPersistenceState = true;
    private bool setTimestamp = false;
    private bool setCurrentOrderNo = true;
    private bool setCurrentAndFetchedOrderNo = false;
    private bool setMemberPersistenceState = false;
    private bool setFetchedValue = false;
    private bool setCurrentAndFetchedValue = false;

    #endregion

    #region Properties

    /// <summary>
    /// Get or set GetAllLocators.
    /// </summary>
    [DefaultValue(false)]
    public bool GetAllLocators
    {
      get { return getAllLocators; }
      set { getAllLocators = value; }
    }

    /// <summary>
    /// Get or set GetEnsuredLocatorById.
    /// </summary>
    [DefaultValue(false)]
    public bool GetEnsuredLocatorById
    {
      get { return getEnsuredLocatorById; }
      set { getEnsuredLocatorById = value; }
    }

    /// <summary>
    /// Get or set GetLocatorById.
    /// </summary>
    [DefaultValue(false)]
    public bool GetLocatorById
    {
      get { return getLocatorById; }
      set { getLocatorById = value; }
    }

    /// <summary>
    /// Get or set GetIdByLocator.
    /// </summary>
    [DefaultValue(false)]
    public bool GetIdByLocator
    {
      get { return getIdByLocator; }
      set { getIdByLocator = value; }
    }

    /// <summary>
    /// Get or set CreateNewObject.
    /// </summary>
    [DefaultValue(true)]
    public bool CreateNewObject
    {
      get { return createNewObject; }
      set { createNewObject = value; }
    }

    /// <summary>
    /// Get or set GetUmlClass.
    /// </summary>
    [DefaultValue(false)]
    public bool GetUmlClass
    {
      get { return getUmlClass; }
      set { getUmlClass = value; }
    }

    /// <summary>
    /// Get or set GetExistenceState.
    /// </summary>
    [DefaultValue(false)]
    public bool GetExistenceState
    {
      get { return getExistenceState; }
      set { getExistenceState = value; }
    }

    /// <summary>
    /// Get or set GetPersistenceState
    /// </summary>
    [DefaultValue(false)]
    public bool GetPersistenceState
    {
      get { return getPersistenceState; }
      set { getPersistenceState = value; }
    }

    /// <summary>
    /// Get or set IsPersisent.
    /// </summary>
    [DefaultValue(false)]
    public bool IsPersistent
    {
      get { return isPersistent; }
      set { isPersistent = value; }
    }

    /// <summary>
    /// Get or set GetTimestamp.
    /// </summary>
    [DefaultValue(false)]
    public bool GetTimestamp
    {
      get { return getTimestamp; }
      set { getTimestamp = value; }
    }

    /// <summary>
    /// Get or set GetCurrentOrderNo.
    /// </summary>
    [DefaultValue(false)]
    public bool GetCurrentOrderNo
    {
      get { return getCurrentOrderNo; }
      set { getCurrentOrderNo = value; }
    }

    /// <summary>
    /// Get or set GetMemberPersistenceState.
    /// </summary>
    [DefaultValue(false)]
    public bool GetMemberPersistenceState
    {
      get { return getMemberPersistenceState; }
      set { getMemberPersistenceState = value; }
    }

    /// <summary>
    /// Get or set GetCurrentValue.
    /// </summary>
    [DefaultValue(true)]
    public bool GetCurrentValue
    {
      get { return getCurrentValue; }
      set { getCurrentValue = value; }
    }

    /// <summary>
    /// Get or set GetFetchedValue
    /// </summary>
    [DefaultValue(false)]
    public bool GetFetchedValue
    {
      get { return getFetchedValue; }
      set { getFetchedValue = value; }
    }

    /// <summary>
    /// Get or set SetCurrentValue.
    /// </summary>
    [DefaultValue(true)]
    public bool SetCurrentValue
    {
      get { return setCurrentValue; }
      set { setCurrentValue = value; }
    }

    /// <summary>
    /// Get or set ApplyTranslationList.
    /// </summary>
    [DefaultValue(false)]
    public bool ApplyTranslationList
    {
      get { return applyTranslationList; }
      set { applyTranslationList = value; }
    }

    /// <summary>
    /// Get or set DestroyObject.
    /// </summary>
    [DefaultValue(true)]
    public bool DestroyObject
    {
      get { return destroyObject; }
      set { destroyObject = value; }
    }

    /// <summary>
    /// Get or set SetExistenceState.
    /// </summary>
    [DefaultValue(true)]
    public bool SetExistenceState
    {
      get { return setExistenceState; }
      set { setExistenceState = value; }
    }

    /// <summary>
    /// Get or set SetPersistenceState.
    /// </summary>
    [DefaultValue(true)]
    public bool SetPersistenceState
    {
      get { return setPersistenceState; }
      set { setPersistenceState = value; }
    }

    /// <summary>
    /// Get or set SetTimestamp.
    /// </summary>
    [DefaultValue(false)]
    public bool SetTimestamp
    {
      get { return setTimestamp; }
      set { setTimestamp = value; }
    }

    /// <summary>
    /// Get or set SetCurrentOrderNo.
    /// </summary>
    [DefaultValue(true)]
    public bool SetCurrentOrderNo
    {
      get { return setCurrentOrderNo; }
      set { setCurrentOrderNo = value; }
    }

    /// <summary>
    /// Get or set SetCurrentAndFetchedOrderNo.
    /// </summary>
    [DefaultValue(false)]
    public bool SetCurrentAndFetchedOrderNo
    {
      get { return setCurrentAndFetchedOrderNo; }
      set { setCurrentAndFetchedOrderNo = value; }
    }

    /// <summary>
    /// Get or set SetMemberPersistenceState.
    /// </summary>
    [DefaultValue(false)]
    public bool SetMemberPersistenceState
    {
      get { return setMemberPersistenceState; }
      set { setMemberPersistenceState = value; }
    }

    /// <summary>
    /// Get or set SetFetchedValue.
    /// </summary>
    [DefaultValue(false)]
    public bool SetFetchedValue
    {
      get { return setFetchedValue; }
      set { setFetchedValue = value; }
    }

    /// <summary>
    /// Get or set SetCurrentAndFetchedValue.
    /// </summary>
    [DefaultValue(false)]
    public bool SetCurrentAndFetchedValue
    {
      get { return setCurrentAndFetchedValue; }
      set { setCurrentAndFetchedValue = value; }
    }

    #endregion
  }
}
