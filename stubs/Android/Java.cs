// Stand-in for the Java bindings' base: every Java-backed object is disposable; Java.Sql is only named in a using line.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}

namespace Java.Sql
{
    // Nothing is used from Java.Sql; this keeps the namespace that a using line names.
    internal static class SqlNamespace
    {
    }
}

namespace Xamarin.Android
{
    // Nothing is used from Xamarin.Android; this keeps the namespace that a using line names.
    internal static class XamarinAndroidNamespace
    {
    }
}

namespace Android.Text
{
    // Nothing is used from Android.Text; this keeps the namespace that a using line names.
    internal static class TextNamespace
    {
    }
}
