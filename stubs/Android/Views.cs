// Stand-in for Android.Views, Android.Widget, Android.Graphics, Android.Animation and AndroidX.Core.View: native views
// that hold what is set on them, and a canvas that keeps what is drawn on it.
using System;
using System.Collections.Generic;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public static Color Transparent => new Color(0);

        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;

        public int ToArgb()
        {
            return argb;
        }
    }

    public class RectF : Java.Lang.Object
    {
        public float Left, Top, Right, Bottom;

        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    public class Path : Java.Lang.Object
    {
        internal readonly List<(RectF Rect, float Rx, float Ry, Direction Dir)> RoundRects = new List<(RectF, float, float, Direction)>();

        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir)
        {
            RoundRects.Add((new RectF(rect.Left, rect.Top, rect.Right, rect.Bottom), rx, ry, dir));
        }

        public sealed class Direction : Java.Lang.Object
        {
            public static readonly Direction Cw = new Direction();
        }
    }

    public class Paint : Java.Lang.Object
    {
        internal Style PaintStyle = Style.Fill;

        public bool AntiAlias { get; set; }
        public float StrokeWidth { get; set; }
        public Color Color { get; set; }

        public void SetStyle(Style style)
        {
            PaintStyle = style;
        }

        public sealed class Style : Java.Lang.Object
        {
            internal static readonly Style Fill = new Style();
            public static readonly Style Stroke = new Style();
        }
    }

    public class Canvas : Java.Lang.Object
    {
        // What was drawn, in order: each path with a copy of the paint's settings.
        internal readonly List<(Path Path, Color Color, float StrokeWidth, Paint.Style Style)> Drawn = new List<(Path, Color, float, Paint.Style)>();

        internal Canvas(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        public void DrawPath(Path path, Paint paint)
        {
            Drawn.Add((path, paint.Color, paint.StrokeWidth, paint.PaintStyle));
        }
    }
}

namespace Android.Graphics.Drawables
{
    public enum ShapeType
    {
        Rectangle = 0,
    }

    public class Drawable : Java.Lang.Object
    {
    }

    public class GradientDrawable : Drawable
    {
        internal ShapeType Shape;
        internal int FillColor;
        internal float CornerRadius;
        internal int StrokeWidth;
        internal Color StrokeColor;

        public void SetShape(ShapeType shape)
        {
            Shape = shape;
        }

        public void SetColor(int argb)
        {
            FillColor = argb;
        }

        public void SetCornerRadius(float radius)
        {
            CornerRadius = radius;
        }

        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }
    }
}

namespace Android.Animation
{
    public class StateListAnimator : Java.Lang.Object
    {
    }
}

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterVertical = 16,
        Center = 17,
    }

    public class View : Java.Lang.Object
    {
        public View(Content.Context context)
        {
            Context = context;
        }

        public Content.Context Context { get; }

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public Graphics.Drawables.Drawable Background { get; set; }

        public void SetBackgroundColor(Graphics.Color color)
        {
            // Android's View sets a ColorDrawable here; this stub sets a GradientDrawable that
            // holds the colour as its fill.
            var drawable = new Graphics.Drawables.GradientDrawable();
            drawable.SetColor(color.ToArgb());
            Background = drawable;
        }

        public bool VerticalScrollBarEnabled { get; set; } = true;

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public Animation.StateListAnimator StateListAnimator { get; set; }

        public float Elevation { get; set; }

        /// <summary>
        /// Does nothing in this stub, unlike Android, where a view draws its background and
        /// content; only overrides record anything on the canvas.
        /// </summary>
        public virtual void Draw(Graphics.Canvas canvas)
        {
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Content.Context context) : base(context)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index)
        {
            return index >= 0 && index < children.Count ? children[index] : null;
        }

        public void AddView(View child)
        {
            // Android throws IllegalStateException when the child already has a parent. This stub
            // adds the child without that check and sets no parent, so the same view can be added
            // twice.
            children.Add(child);
        }

        public override void Draw(Graphics.Canvas canvas)
        {
            base.Draw(canvas);
            foreach (var child in children)
            {
                child.Draw(canvas);
            }
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction
    {
        None = 1,
        Go = 2,
        Done = 6,
    }
}

namespace Android.Widget
{
    using Android.Content;
    using Android.Views;
    using Android.Views.InputMethods;

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }

        public GravityFlags Gravity { get; set; }

        public ImeAction ImeOptions { get; set; }

        internal string ImeActionLabel;
        internal ImeAction ImeActionId;

        public void SetImeActionLabel(string label, ImeAction actionId)
        {
            ImeActionLabel = label;
            ImeActionId = actionId;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    public enum LayoutRules
    {
        CenterInParent = 13,
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            internal readonly List<LayoutRules> Rules = new List<LayoutRules>();

            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public void AddRule(LayoutRules verb)
            {
                Rules.Add(verb);
            }
        }
    }
}

namespace AndroidX.Core.View
{
    public static class ViewCompat
    {
        public static void SetElevation(global::Android.Views.View view, float elevation)
        {
            view.Elevation = elevation;
        }
    }
}
