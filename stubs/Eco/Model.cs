// A stand-in for the ECO framework: the model, state and id types that the cache calls use.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Eco.UmlRt
{
  public interface IClass
  {
    string Name { get; }
  }

  public interface IStructuralFeature
  {
    string Name { get; }
  }

  /// <summary>A model class, as ECO's model hands it in.</summary>
  public class UmlClass : IClass
  {
    public UmlClass(string name) { Name = name; }

    public string Name { get; private set; }
  }

  /// <summary>A member of a model class, as ECO's model hands it in.</summary>
  public class UmlStructuralFeature : IStructuralFeature
  {
    public UmlStructuralFeature(string name) { Name = name; }

    public string Name { get; private set; }
  }
}

namespace Eco.DataRepresentation
{
  /// <summary>The id of an object in the persistence layer; ids with equal keys are equal.</summary>
  public class ObjectId
  {
    private readonly object key;

    public ObjectId(object key) { this.key = key; }

    public override bool Equals(object obj)
    {
      ObjectId other = obj as ObjectId;
      return other != null && Equals(key, other.key);
    }

    public override int GetHashCode() { return key == null ? 0 : key.GetHashCode(); }

    public override string ToString() { return Convert.ToString(key); }
  }
}

namespace Eco.Gateway
{
  using Eco.DataRepresentation;

  /// <summary>Maps the ids that objects had to the ids that they get.</summary>
  public class IdTranslationList : Dictionary<ObjectId, ObjectId>
  {
  }
}

namespace Eco.Gateway.Common
{
  public enum ExistenceState { NotLoaded, Existing, Deleted }

  public enum PersistenceState { Invalid, Current, Modified }
}

namespace Eco.ObjectImplementation
{
  /// <summary>The object implementation that a new locator is made for.</summary>
  public interface ILoopBack
  {
  }
}

namespace Eco.Handles
{
  /// <summary>The resources that ECO's component categories are named in.</summary>
  public static class HandlesStringRes
  {
  }
}

namespace Eco.Globalization
{
  /// <summary>A component category looked up in a resource type; here the category is the name.</summary>
  public class LocalizableCategoryAttribute : CategoryAttribute
  {
    public LocalizableCategoryAttribute(Type resourceType, string name)
      : base(name)
    {
    }
  }
}
