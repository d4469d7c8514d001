namespace ValvoTix.EcoExtensions.CacheFiltering
{
  using System;
  using System.ComponentModel;
  using System.Collections.Generic;
  using System.Drawing;

  using Eco.Cache;
  using Eco.DataRepresentation;
  using Eco.Gateway;
  using Eco.Gateway.Common;
  using Eco.Handles;
  using Eco.Globalization;
  using Eco.ObjectImplementation;
  using Eco.UmlRt;

  /// <summary>
  /// A Cache component for filtering ECO Cache calls. Whenever ECO makes a call to
  /// the cache the filtering component passes it on to a list of intermediat filters before
  /// it is eventually made at the real cache.
  /// 
  /// The EcoCacheFilterPlugin acts as a wrapper, where the filter complexity logic is kept within the
  /// ICacheFilter components pointed to by the CacheFilter field of each item within the CacheFilters collection.
  /// 
  /// To initialize the cache filtering both EcoCache and CacheFilters list must be assigned a value before
  /// changing the Enabled property to true. The Enabled property should be set to false before either one
  /// of two new values are assigned.
  /// </summary>
  [LocalizableCategory(typeof(HandlesStringRes), "ComponentCategoryValvoTix")]
  [ToolboxItem(true)]
  [ToolboxBitmap(typeof(EcoCacheFilterPlugin), "ValvoTix.EcoExtensions.CacheFiltering.EcoCacheFilterPlugin.bmp")]
  public sealed class EcoCacheFilterPlugin : Component, ICache
  {
    /// <summary>
    /// The cache which is the target of the calls made on the filter.
    /// </summary>
    private ICache ecoCache;

    /// <summary>
    /// Next cache filter
    /// </summary>
    private ICache NextCache;

    /// <summary>
    /// The filter implementations
    /// </summary>
    private EcoCacheFilterCollection cacheFilters;

    /// <summary>
    /// Flag denoting whether the filters are enabled.
    /// </summary>
    private bool enabled;

    /// <summary>
    /// A designer constructor that instantiates the CacheFilters 
    /// </summary>
    public EcoCacheFilterPlugin()
      : base()
    {
      // The collection is created once, here. CacheFilters has no setter, so the designer fills
      // this same instance through Content serialization.
      cacheFilters = new EcoCacheFilterCollection();
    }

    #region ICache Members

    /// <summary>
    /// Events bypass the filters and attach directly to EcoCache. EcoCache must be assigned before
    /// subscribing, and handlers stay on that cache if EcoCache is later replaced.
    /// </summary>
    public event CanReleaseDelegate CanRelease
    {
      add { EcoCache.CanRelease += value; }
      remove { EcoCache.CanRelease -= value; }
    }

    public event LocatorEventHandler DirtyChanged
    {
      add { EcoCache.DirtyChanged += value; }
      remove { EcoCache.DirtyChanged -= value; }
    }

    public event LocatorEventHandler ExistenceChanged
    {
      add { EcoCache.ExistenceChanged += value; }
      remove { EcoCache.ExistenceChanged -= value; }
    }

    public event LocatorEventHandler LocatorAdded
    {
      add { EcoCache.LocatorAdded += value; }
      remove { EcoCache.LocatorAdded -= value; }
    }

    public event ValueChangedDelegate ValueChanged
    {
      add { EcoCache.ValueChanged += value; }
      remove { EcoCache.ValueChanged -= value; }
    }

    public event ExtentChangedEventHandler ExtentInvalidated
    {
      add { EcoCache.ExtentInvalidated += value; }
      remove { EcoCache.ExtentInvalidated -= value; }
    }

    public void ApplyTranslationList(IdTranslationList idTranslationList)
    {
      // Every ICache member forwards to NextCache, which is EcoCache itself or the first filter of
      // the chain. It is null until EcoCache is assigned.
      NextCache.ApplyTranslationList(idTranslationList);
    }

    public bool Contains(Locator locator)
    {
      return NextCache.Contains(locator);
    }

    public Locator CreateNewObject(IClass class_)
    {
      return NextCache.CreateNewObject(class_);
    }

    public Locator CreateNewObject(IClass class_, ILoopBack loopback)
    {
      return NextCache.CreateNewObject(class_, loopback);
    }

    /// <summary>
    /// Returns the collection of whichever cache is next; no copy is made here.
    /// </summary>
    public ICollection<Locator> DeleteStack
    {
      get { return NextCache.DeleteStack; }
    }

    public void DestroyObject(Locator locator)
    {
      NextCache.DestroyObject(locator);
    }

    public Locator[] GetAllLocators()
    {
      return NextCache.GetAllLocators();
    }

    public int GetCurrentOrderNo(Locator locator, IStructuralFeature structuralFeature)
    {
      return NextCache.GetCurrentOrderNo(locator, structuralFeature);
    }

    public object GetCurrentValue(Locator locator, IStructuralFeature structuralFeature)
    {
      return NextCache.GetCurrentValue(locator, structuralFeature);
    }

    public Locator GetEnsuredLocatorById(ObjectId objectId)
    {
      return NextCache.GetEnsuredLocatorById(objectId);
    }

    public ExistenceState GetExistenceState(Locator locator)
    {
      return NextCache.GetExistenceState(locator);
    }

    public int GetFetchedOrderNo(Locator locator, IStructuralFeature structuralFeature)
    {
      return NextCache.GetFetchedOrderNo(locator, structuralFeature);
    }

    public object GetFetchedValue(Locator locator, IStructuralFeature structuralFeature)
    {
      return NextCache.GetFetchedValue(locator, structuralFeature);
    }

    public ObjectId GetIdByLocator(Locator locator)
    {
      return NextCache.GetIdByLocator(locator);
    }

    public Locator GetLocatorById(ObjectId objectId)
    {
      return NextCache.GetLocatorById(objectId);
    }

    public bool GetMemberHasFetchedValue(Locator locator, IStructuralFeature structuralFeature)
    {
      return NextCache.GetMemberHasFetchedValue(locator, structuralFeature);
    }

    public PersistenceState GetMemberPersistenceState(Locator locator, IStructuralFeature structuralFeature)
    {
      return NextCache.GetMemberPersistenceState(locator, structuralFeature);
    }

    public PersistenceState GetPersistenceState(Locator locator)
    {
      return NextCache.GetPersistenceState(locator);
    }

    public int GetTimestamp(Locator locator)
    {
      return NextCache.GetTimestamp(locator);
    }

    public IClass GetUmlClass(Locator locator)
    {
      return NextCache.GetUmlClass(locator);
    }

    public bool IsActive
    {
      get { return NextCache.IsActive; }
    }

    public bool IsDirty(Locator locator)
    {
      return NextCache.IsDirty(locator);
    }

    public bool IsDefaultFetched(Locator locator)
    {
      return NextCache.IsDefaultFetched(locator);
    }

    public bool IsPersistent(Locator locator)
    {
      return NextCache.IsPersistent(locator);
    }

    public void SetCurrentAndFetchedOrderNo(Locator locator, IStructuralFeature structuralFeature, int orderNo)
    {
      NextCache.SetCurrentAndFetchedOrderNo(locator, structuralFeature, orderNo);
    }

    public void SetCurrentAndFetchedValue(Locator locator, IStructuralFeature structuralFeature, object value)
    {
      NextCache.SetCurrentAndFetchedValue(locator, structuralFeature, value);
    }

    public void SetCurrentOrderNo(Locator locator, IStructuralFeature structuralFeature, int orderNo)
    {
      NextCache.SetCurrentOrderNo(locator, structuralFeature, orderNo);
    }

    public void SetCurrentValue(Locator locator, IStructuralFeature structuralFeature, object value)
    {
      NextCache.SetCurrentValue(locator, structuralFeature, value);
    }

    public void SetExistenceState(Locator locator, ExistenceState value)
    {
      NextCache.SetExistenceState(locator, value);
    }

    public void SetFetchedValue(Locator locator, IStructuralFeature structuralFeature, object value)
    {
      NextCache.SetFetchedValue(locator, structuralFeature, value);
    }

    public void SetMemberPersistenceState(Locator locator, IStructuralFeature structuralFeature, PersistenceState value)
    {
      NextCache.SetMemberPersistenceState(locator, structuralFeature, value);
    }

    public void SetObjectId(Locator locator, ObjectId newId)
    {
      NextCache.SetObjectId(locator, newId);
    }

    public void SetPersistenceState(Locator locator, PersistenceState value)
    {
      NextCache.SetPersistenceState(locator, value);
    }

    public void SetTimestamp(Locator locator, int value)
    {
      NextCache.SetTimestamp(locator, value);
    }

    public bool GetExtentIsCurrent(IClass c)
    {
      return NextCache.GetExtentIsCurrent(c);
    }

    public void InvalidateExtent(IClass c)
    {
      NextCache.InvalidateExtent(c);
    }

    public void SetExtentCurrent(IClass c)
    {
      NextCache.SetExtentCurrent(c);
    }

    #endregion

    /// <summary>
    /// The ecoCache.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ICache EcoCache
    {
      get
      {
        return ecoCache;
      }
      set
      {
        if (value == null)
          throw new ArgumentNullException("EcoCache cannot be null");

        // Refused while enabled, because the filters would still point at the old cache.
        if (enabled)
          throw new InvalidOperationException("Cannot set EcoCache whilst enabled");

        ecoCache = value;
        // Resetting NextCache means calls skip the filters until Enabled is set to true again.
        NextCache = value;
      }
    }

    /// <summary>
    /// The list of filters that calls are passed through.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public EcoCacheFilterCollection CacheFilters
    {
      get
      {
        return cacheFilters;
      }
    }

    /// <summary>
    /// Turns on and off the entire filtering mechanism. The default
    /// value of this property is false.
    /// 
    /// An exception will be thrown if the EcoCache property is null when
    /// this property is set.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public bool Enabled
    {
      get { return enabled; }

      set
      {
        // Checked for both true and false, so even disabling throws before EcoCache is assigned.
        if (EcoCache == null)
          throw new NullReferenceException("EcoCache not assigned");

        enabled = value;

        if (!enabled)
        {
          // Disabling only unhooks the plugin; each filter keeps its own NextCache link.
          NextCache = EcoCache;
        }
        else
        {
          // The chain is rebuilt from the current collection every time this is set to true. Later
          // edits to CacheFilters have no effect until then.
          ICache currentCache = EcoCache;

          // With no non-null filters the loop changes nothing, and calls go straight to EcoCache.
          NextCache = EcoCache;

          // Walking backwards links each filter to the one after it. Example: filters [A, null, C]
          // give plugin -> A -> C -> EcoCache, with A left in NextCache.
          for (int i = CacheFilters.Count - 1; i >= 0; i--)
          {
            EcoCacheFilterCollectionItem item = CacheFilters[i];

            if (item.CacheFilter != null)
            {
              // Each filter object must appear only once, because a repeated one would get its
              // NextCache set to itself.
              item.CacheFilter.NextCache = currentCache;

              currentCache = item.CacheFilter;

              NextCache = item.CacheFilter;
            }
          }
        }
      }
    }
  }
}
