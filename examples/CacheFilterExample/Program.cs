using System;
using System.Diagnostics;
using Eco.Cache;
using Eco.UmlRt;
using ValvoTix.EcoExtensions.CacheFiltering;

namespace CacheFilterExample
{
  /// <summary>
  /// The part of an ECO application that hands its cache to the plugin and then
  /// calls the plugin as its cache; the trace filter writes the calls to the console.
  /// </summary>
  public static class Program
  {
    public static void Main()
    {
      EcoCacheFilterPlugin plugin = new EcoCacheFilterPlugin();
      plugin.EcoCache = new InMemoryCache();
      plugin.CacheFilters.Add(new EcoCacheFilterCollectionItem { CacheFilter = new EcoCacheTraceFilter { MessagePrefix = "example" } });
      Trace.Listeners.Add(new ConsoleTraceListener());
      plugin.Enabled = true;

      IClass person = new UmlClass("Person");
      IStructuralFeature name = new UmlStructuralFeature("Name");
      Locator ada = plugin.CreateNewObject(person);
      Locator alan = plugin.CreateNewObject(person);
      plugin.SetCurrentValue(ada, name, "Ada");
      plugin.SetCurrentValue(alan, name, "Alan");
      Console.WriteLine("Read back: " + plugin.GetCurrentValue(ada, name));
      Console.WriteLine("Read back: " + plugin.GetCurrentValue(alan, name));
      plugin.DestroyObject(alan);
    }
  }
}
