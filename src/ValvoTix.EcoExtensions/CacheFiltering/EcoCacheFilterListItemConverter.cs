namespace ValvoTix.EcoExtensions.CacheFiltering
{
  using System;
  using System.ComponentModel;
  using System.ComponentModel.Design.Serialization;
  using System.Reflection;

  /// <summary>
  /// Type converter for the EcoCacheFilterCollectionItem
  /// </summary>
  /// <see cref="EcoCacheFilterCollectionItem"/>
  class EcoCacheFilterListItemConverter : TypeConverter
  {
    /// <summary>
    /// Returns whether this converter can convert the object to the specified type, using the specified context.
    /// </summary>
    /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context. </param>
    /// <param name="destinationType">A <see cref="Type"/> that represents the type you want to convert to.</param>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      // Supporting InstanceDescriptor lets the designer serializer emit construction code for each
      // item of the collection.
      if (destinationType == typeof(InstanceDescriptor))
        return true;

      return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Converts the given value object to the specified type, using the specified context and culture information.
    /// </summary>
    /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context. </param>
    /// <param name="culture">A <see cref="CultureInfo"/>. If null is passed, the current culture is assumed.</param>
    /// <param name="value">The <see cref="Object"/> to convert</param>
    /// <param name="destinationType">The <see cref="Type"/> to convert the value parameter to.</param>
    /// <returns>An <see cref="Object"/> that represents the converted value.</returns>
    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(InstanceDescriptor))
      {
        // value must be non-null. Its runtime type is used, so a derived item type needs its own
        // public parameterless constructor.
        Type valueType = value.GetType();

        ConstructorInfo constructor = valueType.GetConstructor(Type.EmptyTypes);
        // There are no constructor arguments and isComplete is false. The serializer therefore
        // creates the item, then writes its properties, such as CacheFilter, as separate
        // statements.
        return new InstanceDescriptor(constructor, null, false);
      }
      else
        return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
