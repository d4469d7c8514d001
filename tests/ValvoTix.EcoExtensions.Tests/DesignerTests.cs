/*
 * These tests check two things the Visual Studio designer takes from the plugin. The plugin's
 * ToolboxBitmap attribute must give a 16×16 image. A filter collection item's type converter must
 * describe the item as an InstanceDescriptor that builds a new, empty item.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using ValvoTix.EcoExtensions.CacheFiltering;
using Xunit;

namespace ValvoTix.EcoExtensions.Tests
{
  /// <summary>What the Visual Studio designer takes from the plugin and its filter list.</summary>
  public class DesignerTests
  {
    [Fact]
    public void PluginToolboxBitmapLoads()
    {
      ToolboxBitmapAttribute attribute = (ToolboxBitmapAttribute)Attribute.GetCustomAttribute(
        typeof(EcoCacheFilterPlugin), typeof(ToolboxBitmapAttribute));

      // The plugin type is passed in so that GetImage can find the bitmap resource through that
      // type's assembly.
      Image image = attribute.GetImage(typeof(EcoCacheFilterPlugin));

      Assert.Equal(new Size(16, 16), image.Size);
    }

    [Fact]
    public void FilterItemIsWrittenAsANewItem()
    {
      EcoCacheFilterPlugin plugin = new EcoCacheFilterPlugin();
      plugin.CacheFilters.Add(new EcoCacheFilterCollectionItem { CacheFilter = new EcoCacheTraceFilter() });
      EcoCacheFilterCollectionItem item = plugin.CacheFilters[0];
      TypeConverter converter = TypeDescriptor.GetConverter(item);

      Assert.True(converter.CanConvertTo(typeof(InstanceDescriptor)));
      InstanceDescriptor descriptor = (InstanceDescriptor)converter.ConvertTo(item, typeof(InstanceDescriptor));
      // IsComplete false tells the designer serializer that calling the constructor is not enough,
      // so it must also write the item's properties, such as CacheFilter, as separate assignments.
      Assert.False(descriptor.IsComplete);
      // Invoke runs the described constructor, so the result is a fresh item and not the one that
      // was converted.
      object made = descriptor.Invoke();
      Assert.IsType<EcoCacheFilterCollectionItem>(made);
      Assert.NotSame(item, made);
    }
  }
}
