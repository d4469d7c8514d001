// A stand-in for the ECO framework: the cache that an ECO application hands to the
// cache filter plugin, keeping every object's values and states in memory.
using System.Collections.Generic;

namespace Eco.Cache
{
  using Eco.DataRepresentation;
  using Eco.Gateway;
  using Eco.Gateway.Common;
  using Eco.ObjectImplementation;
  using Eco.UmlRt;

  public class InMemoryCache : ICache
  {
    /// <summary>The locator of one cached object, holding its class, id, values and states.</summary>
    private sealed class Entry : Locator
    {
      public IClass Class;
      public ObjectId Id;
      public ExistenceState Existence;
      public PersistenceState Persistence;
      public int Timestamp;
      public readonly Dictionary<IStructuralFeature, object> CurrentValues = new Dictionary<IStructuralFeature, object>();
      public readonly Dictionary<IStructuralFeature, object> FetchedValues = new Dictionary<IStructuralFeature, object>();
      public readonly Dictionary<IStructuralFeature, int> CurrentOrderNos = new Dictionary<IStructuralFeature, int>();
      public readonly Dictionary<IStructuralFeature, int> FetchedOrderNos = new Dictionary<IStructuralFeature, int>();
      public readonly Dictionary<IStructuralFeature, PersistenceState> MemberStates = new Dictionary<IStructuralFeature, PersistenceState>();
    }

    private readonly List<Locator> locators = new List<Locator>();
    private readonly Dictionary<ObjectId, Locator> locatorsById = new Dictionary<ObjectId, Locator>();
    private readonly List<Locator> deleteStack = new List<Locator>();
    private readonly HashSet<IClass> currentExtents = new HashSet<IClass>();

    /// <summary>Nothing is released from memory here, so nobody is ever asked.</summary>
    public event CanReleaseDelegate CanRelease { add { } remove { } }

    public event LocatorEventHandler DirtyChanged;
    public event LocatorEventHandler ExistenceChanged;
    public event LocatorEventHandler LocatorAdded;
    public event ValueChangedDelegate ValueChanged;
    public event ExtentChangedEventHandler ExtentInvalidated;

    private static T Get<T>(Dictionary<IStructuralFeature, T> values, IStructuralFeature structuralFeature)
    {
      T value;
      values.TryGetValue(structuralFeature, out value);
      return value;
    }

    private Locator Add(IClass class_, ObjectId objectId, ExistenceState existence, PersistenceState persistence)
    {
      Entry entry = new Entry { Class = class_, Existence = existence, Persistence = persistence };
      locators.Add(entry);
      SetObjectId(entry, objectId);
      if (LocatorAdded != null)
        LocatorAdded(entry);
      return entry;
    }

    public void ApplyTranslationList(IdTranslationList idTranslationList)
    {
      foreach (KeyValuePair<ObjectId, ObjectId> translation in idTranslationList)
      {
        Locator locator = GetLocatorById(translation.Key);
        if (locator != null)
          SetObjectId(locator, translation.Value);
      }
    }

    public bool Contains(Locator locator) { return locators.Contains(locator); }

    public Locator CreateNewObject(IClass class_) { return Add(class_, null, ExistenceState.Existing, PersistenceState.Modified); }

    public Locator CreateNewObject(IClass class_, ILoopBack loopback) { return CreateNewObject(class_); }

    public ICollection<Locator> DeleteStack { get { return deleteStack; } }

    public void DestroyObject(Locator locator)
    {
      deleteStack.Add(locator);
      SetExistenceState(locator, ExistenceState.Deleted);
    }

    public Locator[] GetAllLocators() { return locators.ToArray(); }

    public int GetCurrentOrderNo(Locator locator, IStructuralFeature structuralFeature) { return Get(((Entry)locator).CurrentOrderNos, structuralFeature); }

    public object GetCurrentValue(Locator locator, IStructuralFeature structuralFeature) { return Get(((Entry)locator).CurrentValues, structuralFeature); }

    public Locator GetEnsuredLocatorById(ObjectId objectId)
    {
      return GetLocatorById(objectId) ?? Add(null, objectId, ExistenceState.NotLoaded, PersistenceState.Invalid);
    }

    public ExistenceState GetExistenceState(Locator locator) { return ((Entry)locator).Existence; }

    public int GetFetchedOrderNo(Locator locator, IStructuralFeature structuralFeature) { return Get(((Entry)locator).FetchedOrderNos, structuralFeature); }

    public object GetFetchedValue(Locator locator, IStructuralFeature structuralFeature) { return Get(((Entry)locator).FetchedValues, structuralFeature); }

    public ObjectId GetIdByLocator(Locator locator) { return ((Entry)locator).Id; }

    public Locator GetLocatorById(ObjectId objectId)
    {
      Locator locator;
      locatorsById.TryGetValue(objectId, out locator);
      return locator;
    }

    public bool GetMemberHasFetchedValue(Locator locator, IStructuralFeature structuralFeature) { return ((Entry)locator).FetchedValues.ContainsKey(structuralFeature); }

    public PersistenceState GetMemberPersistenceState(Locator locator, IStructuralFeature structuralFeature) { return Get(((Entry)locator).MemberStates, structuralFeature); }

    public PersistenceState GetPersistenceState(Locator locator) { return ((Entry)locator).Persistence; }

    public int GetTimestamp(Locator locator) { return ((Entry)locator).Timestamp; }

    public IClass GetUmlClass(Locator locator) { return ((Entry)locator).Class; }

    public bool IsActive { get { return true; } }

    public bool IsDirty(Locator locator) { return GetPersistenceState(locator) == PersistenceState.Modified; }

    public bool IsDefaultFetched(Locator locator) { return ((Entry)locator).FetchedValues.Count > 0; }

    public bool IsPersistent(Locator locator) { return GetIdByLocator(locator) != null; }

    public void SetCurrentAndFetchedOrderNo(Locator locator, IStructuralFeature structuralFeature, int orderNo)
    {
      ((Entry)locator).FetchedOrderNos[structuralFeature] = orderNo;
      SetCurrentOrderNo(locator, structuralFeature, orderNo);
    }

    public void SetCurrentAndFetchedValue(Locator locator, IStructuralFeature structuralFeature, object value)
    {
      SetFetchedValue(locator, structuralFeature, value);
      SetCurrentValue(locator, structuralFeature, value);
    }

    public void SetCurrentOrderNo(Locator locator, IStructuralFeature structuralFeature, int orderNo) { ((Entry)locator).CurrentOrderNos[structuralFeature] = orderNo; }

    public void SetCurrentValue(Locator locator, IStructuralFeature structuralFeature, object value)
    {
      Entry entry = (Entry)locator;
      bool changed = !Equals(Get(entry.CurrentValues, structuralFeature), value);
      entry.CurrentValues[structuralFeature] = value;
      if (changed && ValueChanged != null)
        ValueChanged(locator, structuralFeature);
    }

    public void SetExistenceState(Locator locator, ExistenceState value)
    {
      Entry entry = (Entry)locator;
      bool changed = entry.Existence != value;
      entry.Existence = value;
      if (changed && ExistenceChanged != null)
        ExistenceChanged(locator);
    }

    public void SetFetchedValue(Locator locator, IStructuralFeature structuralFeature, object value) { ((Entry)locator).FetchedValues[structuralFeature] = value; }

    public void SetMemberPersistenceState(Locator locator, IStructuralFeature structuralFeature, PersistenceState value) { ((Entry)locator).MemberStates[structuralFeature] = value; }

    public void SetObjectId(Locator locator, ObjectId newId)
    {
      Entry entry = (Entry)locator;
      if (entry.Id != null)
        locatorsById.Remove(entry.Id);
      entry.Id = newId;
      if (newId != null)
        locatorsById[newId] = locator;
    }

    public void SetPersistenceState(Locator locator, PersistenceState value)
    {
      bool wasDirty = IsDirty(locator);
      ((Entry)locator).Persistence = value;
      if (wasDirty != IsDirty(locator) && DirtyChanged != null)
        DirtyChanged(locator);
    }

    public void SetTimestamp(Locator locator, int value) { ((Entry)locator).Timestamp = value; }

    public bool GetExtentIsCurrent(IClass c) { return currentExtents.Contains(c); }

    public void InvalidateExtent(IClass c)
    {
      if (currentExtents.Remove(c) && ExtentInvalidated != null)
        ExtentInvalidated(c);
    }

    public void SetExtentCurrent(IClass c) { currentExtents.Add(c); }
  }
}
