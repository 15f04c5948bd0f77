using System;
using System.IO;
using System.Reflection;

namespace TorvoVik.Utils
{
  /// <summary>
  /// Resources embedded in the app's assembly ("Path.Images.x", "Path.Icons.x.svg", files such as
  /// "Fonts/Roboto-Regular.ttf"), and the app's classes created by name.
  /// </summary>
  public static class DXResource
  {
    public static Assembly Assembly { get; private set; }
    public static string Path { get; private set; }

    public static void Init(Type type)
    {
      Assembly = type.Assembly;
      Path = Assembly.GetName().Name;
    }

    public static Stream OpenFile(string file)
    { return Assembly.GetManifestResourceStream(Path + "." + file.Replace('/', '.')); }

    public static object CreateInstance(string name)
    { return Assembly.CreateInstance(Path + "." + name); }
  }
}
