// A stand-in for the ECO framework: the cache interface, its locators and events, and
// the base class that cache filters derive from.
using System.Collections.Generic;
using System.ComponentModel;

namespace Eco.Cache
{
  using Eco.DataRepresentation;
  using Eco.Gateway;
  using Eco.Gateway.Common;
  using Eco.ObjectImplementation;
  using Eco.UmlRt;

  /// <summary>A handle that the cache gives out for one object.</summary>
  public class Locator
  {
  }

  public delegate bool CanReleaseDelegate(Locator locator);

  public delegate void LocatorEventHandler(Locator locator);

  public delegate void ValueChangedDelegate(Locator locator, IStructuralFeature structuralFeature);

  public delegate void ExtentChangedEventHandler(IClass c);

  /// <summary>The store that ECO keeps its objects' values and states in.</summary>
  public interface ICache
  {
    event CanReleaseDelegate CanRelease;
    event LocatorEventHandler DirtyChanged;
    event LocatorEventHandler ExistenceChanged;
    event LocatorEventHandler LocatorAdded;
    event ValueChangedDelegate ValueChanged;
    event ExtentChangedEventHandler ExtentInvalidated;

    void ApplyTranslationList(IdTranslationList idTranslationList);
    bool Contains(Locator locator);
    Locator CreateNewObject(IClass class_);
    Locator CreateNewObject(IClass class_, ILoopBack loopback);
    ICollection<Locator> DeleteStack { get; }
    void DestroyObject(Locator locator);
    Locator[] GetAllLocators();
    int GetCurrentOrderNo(Locator locator, IStructuralFeature structuralFeature);
    object GetCurrentValue(Locator locator, IStructuralFeature structuralFeature);
    Locator GetEnsuredLocatorById(ObjectId objectId);
    ExistenceState GetExistenceState(Locator locator);
    int GetFetchedOrderNo(Locator locator, IStructuralFeature structuralFeature);
    object GetFetchedValue(Locator locator, IStructuralFeature structuralFeature);
    ObjectId GetIdByLocator(Locator locator);
    Locator GetLocatorById(ObjectId objectId);
    bool GetMemberHasFetchedValue(Locator locator, IStructuralFeature structuralFeature);
    PersistenceState GetMemberPersistenceState(Locator locator, IStructuralFeature structuralFeature);
    PersistenceState GetPersistenceState(Locator locator);
    int GetTimestamp(Locator locator);
    IClass GetUmlClass(Locator locator);
    bool IsActive { get; }
    bool IsDirty(Locator locator);
    bool IsDefaultFetched(Locator locator);
    bool IsPersistent(Locator locator);
    void SetCurrentAndFetchedOrderNo(Locator locator, IStructuralFeature structuralFeature, int orderNo);
    void SetCurrentAndFetchedValue(Locator locator, IStructuralFeature structuralFeature, object value);
    void SetCurrentOrderNo(Locator locator, IStructuralFeature structuralFeature, int orderNo);
    void SetCurrentValue(Locator locator, IStructuralFeature structuralFeature, object value);
    void SetExistenceState(Locator locator, ExistenceState value);
    void SetFetchedValue(Locator locator, IStructuralFeature structuralFeature, object value);
    void SetMemberPersistenceState(Locator locator, IStructuralFeature structuralFeature, PersistenceState value);
    void SetObjectId(Locator locator, ObjectId newId);
    void SetPersistenceState(Locator locator, PersistenceState value);
    void SetTimestamp(Locator locator, int value);
    bool GetExtentIsCurrent(IClass c);
    void InvalidateExtent(IClass c);
    void SetExtentCurrent(IClass c);
  }

  /// <summary>
  /// A cache that passes every call, events included, on to NextCache; derived
  /// classes override the calls that they handle.
  /// </summary>
  public abstract class ChainedCacheBase : Component, ICache
  {
    protected ICache NextCache { get; set; }

    public virtual event CanReleaseDelegate CanRelease
    {
      add { NextCache.CanRelease += value; }
      remove { NextCache.CanRelease -= value; }
    }

    public virtual event LocatorEventHandler DirtyChanged
    {
      add { NextCache.DirtyChanged += value; }
      remove { NextCache.DirtyChanged -= value; }
    }

    public virtual event LocatorEventHandler ExistenceChanged
    {
      add { NextCache.ExistenceChanged += value; }
      remove { NextCache.ExistenceChanged -= value; }
    }

    public virtual event LocatorEventHandler LocatorAdded
    {
      add { NextCache.LocatorAdded += value; }
      remove { NextCache.LocatorAdded -= value; }
    }

    public virtual event ValueChangedDelegate ValueChanged
    {
      add { NextCache.ValueChanged += value; }
      remove { NextCache.ValueChanged -= value; }
    }

    public virtual event ExtentChangedEventHandler ExtentInvalidated
    {
      add { NextCache.ExtentInvalidated += value; }
      remove { NextCache.ExtentInvalidated -= value; }
    }

    public virtual void ApplyTranslationList(IdTranslationList idTranslationList) { NextCache.ApplyTranslationList(idTranslationList); }

    public virtual bool Contains(Locator locator) { return NextCache.Contains(locator); }

    public virtual Locator CreateNewObject(IClass class_) { return NextCache.CreateNewObject(class_); }

    public virtual Locator CreateNewObject(IClass class_, ILoopBack loopback) { return NextCache.CreateNewObject(class_, loopback); }

    public virtual ICollection<Locator> DeleteStack { get { return NextCache.DeleteStack; } }

    public virtual void DestroyObject(Locator locator) { NextCache.DestroyObject(locator); }

    public virtual Locator[] GetAllLocators() { return NextCache.GetAllLocators(); }

    public virtual int GetCurrentOrderNo(Locator locator, IStructuralFeature structuralFeature) { return NextCache.GetCurrentOrderNo(locator, structuralFeature); }

    public virtual object GetCurrentValue(Locator locator, IStructuralFeature structuralFeature) { return NextCache.GetCurrentValue(locator, structuralFeature); }

    public virtual Locator GetEnsuredLocatorById(ObjectId objectId) { return NextCache.GetEnsuredLocatorById(objectId); }

    public virtual ExistenceState GetExistenceState(Locator locator) { return NextCache.GetExistenceState(locator); }

    public virtual int GetFetchedOrderNo(Locator locator, IStructuralFeature structuralFeature) { return NextCache.GetFetchedOrderNo(locator, structuralFeature); }

    public virtual object GetFetchedValue(Locator locator, IStructuralFeature structuralFeature) { return NextCache.GetFetchedValue(locator, structuralFeature); }

    public virtual ObjectId GetIdByLocator(Locator locator) { return NextCache.GetIdByLocator(locator); }

    public virtual Locator GetLocatorById(ObjectId objectId) { return NextCache.GetLocatorById(objectId); }

    public virtual bool GetMemberHasFetchedValue(Locator locator, IStructuralFeature structuralFeature) { return NextCache.GetMemberHasFetchedValue(locator, structuralFeature); }

    public virtual PersistenceState GetMemberPersistenceState(Locator locator, IStructuralFeature structuralFeature) { return NextCache.GetMemberPersistenceState(locator, structuralFeature); }

    public virtual PersistenceState GetPersistenceState(Locator locator) { return NextCache.GetPersistenceState(locator); }

    public virtual int GetTimestamp(Locator locator) { return NextCache.GetTimestamp(locator); }

    public virtual IClass GetUmlClass(Locator locator) { return NextCache.GetUmlClass(locator); }

    public virtual bool IsActive { get { return NextCache.IsActive; } }

    public virtual bool IsDirty(Locator locator) { return NextCache.IsDirty(locator); }

    public virtual bool IsDefaultFetched(Locator locator) { return NextCache.IsDefaultFetched(locator); }

    public virtual bool IsPersistent(Locator locator) { return NextCache.IsPersistent(locator); }

    public virtual void SetCurrentAndFetchedOrderNo(Locator locator, IStructuralFeature structuralFeature, int orderNo) { NextCache.SetCurrentAndFetchedOrderNo(locator, structuralFeature, orderNo); }

    public virtual void SetCurrentAndFetchedValue(Locator locator, IStructuralFeature structuralFeature, object value) { NextCache.SetCurrentAndFetchedValue(locator, structuralFeature, value); }

    public virtual void SetCurrentOrderNo(Locator locator, IStructuralFeature structuralFeature, int orderNo) { NextCache.SetCurrentOrderNo(locator, structuralFeature, orderNo); }

    public virtual void SetCurrentValue(Locator locator, IStructuralFeature structuralFeature, object value) { NextCache.SetCurrentValue(locator, structuralFeature, value); }

    public virtual void SetExistenceState(Locator locator, ExistenceState value) { NextCache.SetExistenceState(locator, value); }

    public virtual void SetFetchedValue(Locator locator, IStructuralFeature structuralFeature, object value) { NextCache.SetFetchedValue(locator, structuralFeature, value); }

    public virtual void SetMemberPersistenceState(Locator locator, IStructuralFeature structuralFeature, PersistenceState value) { NextCache.SetMemberPersistenceState(locator, structuralFeature, value); }

    public virtual void SetObjectId(Locator locator, ObjectId newId) { NextCache.SetObjectId(locator, newId); }

    public virtual void SetPersistenceState(Locator locator, PersistenceState value) { NextCache.SetPersistenceState(locator, value); }

    public virtual void SetTimestamp(Locator locator, int value) { NextCache.SetTimestamp(locator, value); }

    public virtual bool GetExtentIsCurrent(IClass c) { return NextCache.GetExtentIsCurrent(c); }

    public virtual void InvalidateExtent(IClass c) { NextCache.InvalidateExtent(c); }

    public virtual void SetExtentCurrent(IClass c) { NextCache.SetExtentCurrent(c); }
  }
}
