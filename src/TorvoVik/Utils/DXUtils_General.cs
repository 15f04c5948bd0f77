/*
 * General helpers for reflection, list shuffling, string cleanup, numeric validation, hashing,
 * padding and color packing. The parsers accept only non-negative numbers and turn a failed parse
 * into false or null.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace TorvoVik.Utils
{
  // Partial class
  public static partial class DXUtils
  {
    public const string Delimiter = ", ";

    /// <summary>
    /// A null object or an unknown public property name yields null.
    /// </summary>
    public static object GetProperty(object obj, string field)
    { return obj?.GetType()?.GetProperty(field)?.GetValue(obj); }

    /// <summary>
    /// Fisher–Yates shuffle in place: each pass swaps position n with a random index from 0 to n,
    /// using a new Random for each call.
    /// </summary>
    public static void Shuffle<T>(this System.Collections.Generic.IList<T> list)
    {
      Random random = new Random();
      int n = list.Count;
      while (n > 1)
      {
        n--;
        int k = random.Next(n + 1);
        var value = list[k];
        list[k] = list[n];
        list[n] = value;
      }
    }

    public static string Delimit(IList<string> list)
    { return string.Join(Delimiter, list); }

    public static bool CompareInsensitive(this string str1, string str2)
    { return str1 != null && str1.Equals(str2, StringComparison.OrdinalIgnoreCase); }

    public static string ToBase64(string str)
    {
      return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str));
    }

    // https://www.bytechief.com/efficient-ways-to-make-first-letter-uppercase-in-c#:~:text=Using%20character%20array%20and%20uppercase%20letter%20conversion%3A%20Both,and%20then%20assign%20it%20back%20to%20the%20string.
    public static string ToFirstUpper(this string str)
    {
      // Both null and empty input return null; only the first character is uppercased.
      if (string.IsNullOrEmpty(str))
        return null;

      char[] charArr = str.ToCharArray();    
      charArr[0] = char.ToUpper(charArr[0]);
      return new String(charArr);
    }

    public static string RemoveSpaces(string str)
    { return str?.Replace(" ", string.Empty); }

    // https://www.c-sharpcorner.com/blogs/string-extensions-in-c-sharp1
    public static string ToCanonical(this string str, bool numeric = true)
    {
      // For Jo's Team #2, whitespace removal gives Jo'sTeam#2, the symbol pass gives JosTeam2 and
      // lowercasing gives josteam2; with numeric false, digits and hyphens also go, leaving
      // josteam.
      if (str == null)
        return null;

      string result = str;
      result = Regex.Replace(result, @"\s+", string.Empty); // Remove whitespace
      result = Regex.Replace(result, @"[*'\"",&#^@]", string.Empty);

      if (!numeric) // Remove all numbers
        result = Regex.Replace(result, @"[\d-]", string.Empty);

      return result.ToLower();
    }

    // Same as ToCanonical, but allows numbers
    public static string ToFilename(string str)
    { return ToCanonical(str, true); }

    /// <summary>
    /// Counts the removed characters rather than the matches, so Count("abab", "ab") is 4.
    /// </summary>
    public static int Count(string str, string test)
    { return (str.Length - str.Replace(test, string.Empty).Length); }

    public static string Truncate(string text, int length)
    {
      if (string.IsNullOrEmpty(text) || (text.Length <= length))
        return text;

      return text.Substring(0, length);
    }

    public static int? ConvertToInt(string text)
    {
      // Null covers empty text, text that does not parse or overflows, and negative numbers.
      return IsValidInt(text) ? (int?) Convert.ToInt32(text) : null;
    }

    // Validate optional numeric entry
    public static bool IsValidInt(string text)
    {
      if (String.IsNullOrEmpty(text))
        return false;

      int value;
      try
      { value = Convert.ToInt32(text); }
      catch (Exception )
      { return false; }

      return (value >= 0);
    }

    public static float? ConvertToFloat(string text)
    {
      return IsValidFloat(text) ? (float?) Convert.ToSingle(text) : null;
    }

    // Validate optional float entry
    public static bool IsValidFloat(string text)
    {
      if (String.IsNullOrEmpty(text))
        return false;

      float value;
      try
      { value = Convert.ToSingle(text); }
      catch (Exception)
      { return false; }

      // Uses the same rule as IsValidInt, with the current culture's decimal separator.
      return (value >= 0f);
    }

    // Validate required numeric entry
    public static bool IsValidNumber(string text)
    {
      if (String.IsNullOrEmpty(text))
        return false;

      int value;
      try
      { value = Convert.ToInt32(text); }
      catch (Exception)
      { return false; }


      return (value >= 0);
    }

    public static byte[] ComputeChecksum(string input)
    {
      byte[] data = new UTF8Encoding().GetBytes(input);

      // Returns the 16-byte MD5 hash of the input's UTF-8 bytes.
      using (MD5 md5 = MD5.Create())
        return md5.ComputeHash(data);
    }

    /// <summary>
    /// Only a lowercase "ch" ending takes "es"; every other word just gets "s".
    /// </summary>
    public static string Pluralize(string word)
    { return word.EndsWith("ch") ? word + "es" : word + "s"; }

    public static readonly Thickness NoPadding = new Thickness(0);

    public static Thickness Left(double value)
    { return new Thickness(value, 0, 0, 0); }

    public static Thickness Right(double value)
    { return new Thickness(0, 0, value, 0); }

    public static Thickness Top(double value)
    { return new Thickness(0, value, 0, 0); }

    public static Thickness Bottom(double value)
    { return new Thickness(0, 0, 0, value); }

    public static Thickness AddPadding(this Thickness value1, Thickness value2)
    { return new Thickness(value1.Left + value2.Left, value1.Top + value2.Top, value1.Right + value2.Right, value1.Bottom + value2.Bottom); }

    public static uint ColorToUint(this Color color)
    {
        double r = color.R * 255;
        double g = color.G * 255;
        double b = color.B * 255;
        double a = color.A * 255;

        // The casts truncate, so a red of 0.5 packs as 127, and the bytes run alpha, red, green,
        // blue from high to low.
        return ((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | ((uint)b);
    }

    public static Color ColorWithAlpha(Color color, double alpha)
    { return Color.FromRgba(color.R, color.G, color.B, alpha); }
  }
}
