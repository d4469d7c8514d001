/*
 * Each test wires the plugin as an application would and then calls the plugin as its cache:
 * filters wrapped in CacheFilters items, an InMemoryCache as EcoCache, then Enabled. xUnit builds
 * a new instance for every test, so the cache, plugin and recorder are new each time. The
 * constructor and Dispose add and remove the recorder on the process-wide Trace.Listeners, so only
 * lines written during the test are caught. The tests check where values land, that events reach
 * the cache, and what the trace filters write.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Eco.Cache;
using Eco.UmlRt;
using ValvoTix.EcoExtensions.CacheFiltering;
using Xunit;

namespace ValvoTix.EcoExtensions.Tests
{
  /// <summary>
  /// The plugin wired as an ECO application wires it: the application's cache as EcoCache,
  /// trace filters in CacheFilters, then Enabled; the trace lines are caught while a test runs.
  /// </summary>
  public class EcoCacheFilterPluginTests : IDisposable
  {
    /// <summary>
    /// Write and WriteLine both add one whole entry, so each trace message counts as one element
    /// whichever call the filter uses.
    /// </summary>
    private sealed class TraceRecorder : TraceListener
    {
      public readonly List<string> Lines = new List<string>();

      public override void Write(string message) { Lines.Add(message); }

      public override void WriteLine(string message) { Lines.Add(message); }
    }

    /// <summary>
    /// The event accessors keep subscriptions in this filter instead of passing them down the
    /// chain. Subscribers shows whether a handler is still held there.
    /// </summary>
    private sealed class SubscriberKeepingFilter : EcoCacheTraceFilter
    {
      public ExtentChangedEventHandler Subscribers;

      public override event ExtentChangedEventHandler ExtentInvalidated
      {
        add { Subscribers += value; }
        remove { Subscribers -= value; }
      }
    }

    private readonly InMemoryCache cache = new InMemoryCache();
    private readonly EcoCacheFilterPlugin plugin = new EcoCacheFilterPlugin();
    private readonly IClass person = new UmlClass("Person");
    private readonly IStructuralFeature name = new UmlStructuralFeature("Name");
    private readonly TraceRecorder trace = new TraceRecorder();

    public EcoCacheFilterPluginTests() { Trace.Listeners.Add(trace); }

    public void Dispose() { Trace.Listeners.Remove(trace); }

    /// <summary>
    /// The filter is wrapped in a collection item as the designer would do it, and it is returned
    /// so that a test can change its flags or Enabled later.
    /// </summary>
    private EcoCacheTraceFilter AddTraceFilter(string prefix)
    {
      EcoCacheTraceFilter filter = new EcoCacheTraceFilter { MessagePrefix = prefix };
      plugin.CacheFilters.Add(new EcoCacheFilterCollectionItem { CacheFilter = filter });
      return filter;
    }

    [Fact]
    public void CallsPassThroughTheFiltersInOrderToTheCache()
    {
      AddTraceFilter("first");
      // An item with no CacheFilter sits between the two filters, and the expected trace goes from
      // first straight to second, so an empty item is passed over.
      plugin.CacheFilters.Add(new EcoCacheFilterCollectionItem());
      AddTraceFilter("second");
      plugin.EcoCache = cache;
      plugin.Enabled = true;
      List<Locator> changed = new List<Locator>();
      // The handler is subscribed through the plugin, yet it fires when the cache raises
      // ValueChanged. This shows that subscriptions pass down to the cache.
      plugin.ValueChanged += (changedLocator, feature) => changed.Add(changedLocator);

      Locator locator = plugin.CreateNewObject(person);
      // The lines that CreateNewObject wrote are dropped, so only the set and get calls remain to
      // compare.
      trace.Lines.Clear();
      plugin.SetCurrentValue(locator, name, "Ada");

      Assert.Equal("Ada", cache.GetCurrentValue(locator, name));
      Assert.Equal(new[] { locator }, changed);
      Assert.Equal("Ada", plugin.GetCurrentValue(locator, name));
      // Calls are traced on the way in, first then second. Results are traced on the way back,
      // second then first, because each filter writes the returned value only after the next one
      // has answered.
      Assert.Equal(new[] {
        "ECO: (first) SetCurrentValue(locator, structuralFeature=Name, value=Ada)",
        "ECO: (second) SetCurrentValue(locator, structuralFeature=Name, value=Ada)",
        "ECO: (second) GetCurrentValue(locator, structuralFeature=Name) returned Ada",
        "ECO: (first) GetCurrentValue(locator, structuralFeature=Name) returned Ada" }, trace.Lines);
    }

    [Fact]
    public void DisablingUnlinksTheFilters()
    {
      AddTraceFilter("first");
      plugin.EcoCache = cache;
      plugin.Enabled = true;
      plugin.Enabled = false;

      // Once disabled, calls reach the cache directly, so the value is stored and no trace line is
      // written.
      Locator locator = plugin.CreateNewObject(person);
      plugin.SetCurrentValue(locator, name, "Ada");

      Assert.Equal("Ada", cache.GetCurrentValue(locator, name));
      Assert.Empty(trace.Lines);

      // A filter added while the plugin is disabled takes part on the next enable. A null
      // Subscribers at the end shows that the handler did not stay in the filter after disabling
      // and unsubscribing.
      SubscriberKeepingFilter keeping = new SubscriberKeepingFilter();
      plugin.CacheFilters.Add(new EcoCacheFilterCollectionItem { CacheFilter = keeping });
      plugin.Enabled = true;
      ExtentChangedEventHandler handler = c => { };
      plugin.ExtentInvalidated += handler;
      plugin.Enabled = false;
      plugin.ExtentInvalidated -= handler;
      Assert.Null(keeping.Subscribers);
    }

    [Fact]
    public void EcoCacheAndEnabledRefuseMisuse()
    {
      // Enabling before EcoCache is set throws. EcoCache refuses null, and it cannot be replaced
      // while the plugin is enabled.
      Assert.Throws<NullReferenceException>(() => plugin.Enabled = true);
      Assert.Throws<ArgumentNullException>(() => plugin.EcoCache = null);
      plugin.EcoCache = cache;
      plugin.Enabled = true;
      Assert.Throws<InvalidOperationException>(() => plugin.EcoCache = new InMemoryCache());
    }

    [Fact]
    public void TraceFilterWritesOnlyTheCallsItsFlagsSelect()
    {
      EcoCacheTraceFilter filter = AddTraceFilter("");
      plugin.EcoCache = cache;
      plugin.Enabled = true;
      // The object is made through the cache directly so that no trace line exists before the
      // checks. The timestamp 7 gives a known value to look for in the trace.
      Locator locator = cache.CreateNewObject(person);
      cache.SetTimestamp(locator, 7);

      Assert.Equal(7, plugin.GetTimestamp(locator));
      // With the default TraceFlags, GetTimestamp is not traced, but its value still passes
      // through the filter.
      Assert.Empty(trace.Lines);

      filter.TraceFlags.GetTimestamp = true;
      plugin.GetTimestamp(locator);
      // An empty prefix leaves out the "(prefix)" part of the line. The message spells the call as
      // GetTimeStamp.
      Assert.Equal(new[] { "ECO: GetTimeStamp(locator) returned 7" }, trace.Lines);

      // A disabled filter writes nothing even for SetCurrentValue, which is traced by default, so
      // the single line from before is all that remains.
      filter.Enabled = false;
      plugin.SetCurrentValue(locator, name, "Ada");
      Assert.Single(trace.Lines);
    }
  }
}
