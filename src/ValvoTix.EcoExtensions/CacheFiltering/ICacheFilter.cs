namespace ValvoTix.EcoExtensions.CacheFiltering
{
  using Eco.Cache;
  using Eco.DataRepresentation;
  using Eco.Gateway;
  using Eco.Gateway.Common;
  using Eco.Handles;
  using Eco.Globalization;
  using Eco.ObjectImplementation;
  using Eco.UmlRt;

  /// <summary>
  /// A cache filter that can be linked into a chain of caches at run time.
  /// </summary>
  public interface ICacheFilter : ICache
  {
    /// <summary>
    /// Sets the cache that calls made on this filter are passed on to. The
    /// EcoCacheFilterPlugin assigns it when filtering is enabled.
    /// </summary>
    ICache NextCache
    {
      // Write-only. The plugin overwrites it every time its Enabled is set to true, replacing any
      // link assigned elsewhere.
      set;
    }
  }
}
