/*
 * Static wrappers that pass typed get and set calls for strings, ints, bools and DateTimes through
 * to Xamarin.Essentials Preferences by key. Each Get returns the given default when nothing is
 * stored under the key.
 */
using System;
using Xamarin.Essentials;

namespace TorvoVik.Utils
{
  public static class DXPreferences
  {
    public static string Get(string key, string defaultValue)
    { return Preferences.Get(key, defaultValue); }

    public static int Get(string key, int defaultValue)
    { return Preferences.Get(key, defaultValue); }

    public static bool Get(string key, bool defaultValue)
    { return Preferences.Get(key, defaultValue); }

    public static DateTime Get(string key, DateTime defaultValue)
    { return Preferences.Get(key, defaultValue); }


    /// <summary>
    /// Set overwrites whatever value is already stored for the key.
    /// </summary>
    public static void Set(string key, string value)
    { Preferences.Set(key, value); }

    public static void Set(string key, int value)
    { Preferences.Set(key, value); }

    public static void Set(string key, bool value)
    { Preferences.Set(key, value); }

    public static void Set(string key, DateTime value)
    { Preferences.Set(key, value); }
  }
}
