/*
 * A gesture-aware grid with helpers that append fixed, star and auto rows and columns, place
 * children by column then row, and tint cells with DXFill views. RowIndex and ColumnIndex give the
 * index of the last definition, or -1 when there are none. UpdateLayout can pass a wide flag to
 * DXDevice and dispatches the resulting LayoutType to empty virtual hooks.
 */
using TorvoVik.UI.Control;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace TorvoVik.UI.Layout {
  public class DXGridLayout : MR.Gestures.Grid {
    public LayoutOptions Horizontal { set => HorizontalOptions = value; }
    public LayoutOptions Vertical { set => VerticalOptions = value; }
    public int RowCount => RowDefinitions.Count;
    public int ColumnCount => ColumnDefinitions.Count;
    public int RowIndex => RowCount - 1;
    public int ColumnIndex => ColumnCount - 1;
    //---------------------------------------------------------------
    public void Add(View view, int col, int row) => Children.Add(view, col, row);

    public void Add(View view, int col, int row, int colSpan, int rowSpan) {
      Children.Add(view, col, row);
      SpanColumns(view, colSpan);
      SpanRows(view, rowSpan);
    }

    public void Remove(View view) => Children.Remove(view);

    /// <summary>
    /// Removes only the row and column definitions; children stay with their row and column values,
    /// so ClearAll is needed to empty the grid.
    /// </summary>
    public void Clear() {
      RowDefinitions.Clear();
      ColumnDefinitions.Clear();
    }

    public void ClearAll() {
      Children.Clear();
      Clear();
    }

    public void SpanRows(BindableObject view, int value) {
      SetRowSpan(view, value);
    }

    public void SpanColumns(BindableObject view, int value) {
      SetColumnSpan(view, value);
    }

    /// <summary>
    /// A child at the cell is reused only if it is a DXFill. If several children share the cell,
    /// the last one wins, and a last child that is not a DXFill leaves fill null, so a new fill is
    /// added.
    /// </summary>
    public void Fill(Color color, int col = 0, int row = 0, int colSpan = 0, int rowSpan = 0) {
      DXFill fill = null;
      foreach (var v in Children) {
        if (col == GetColumn(v) && row == GetRow(v)) {
          fill = v as DXFill;
        }
      }

      // Spans apply only to a new fill; an existing fill keeps its spans and only changes color. A
      // span of 0, the default, leaves the grid's default span of 1.
      if (fill == null) {
        fill = new DXFill();
        Add(fill, col, row);
        if (rowSpan > 0) SpanRows(fill, rowSpan);
        if (colSpan > 0) SpanColumns(fill, colSpan);
      }

      fill.Color = color;
    }

    /// <summary>
    /// GridLength(value) is in absolute units, while star rows split the leftover space by weight;
    /// for example, stars of 1 and 2 get one third and two thirds.
    /// </summary>
    public void AddFixedRow(double value) => RowDefinitions.Add(new RowDefinition {
      Height = new GridLength(value)
    });

    public void InsertFixedRow(double value, int index) => RowDefinitions.Insert(index,
        new RowDefinition { Height = new GridLength(value) });

    public void AddFixedRows(int count, double value) {
      for (int i = 0; i < count; i++) AddFixedRow(value);
    }

    public void AddStarRow() => AddStarRow(1);

    public void AddStarRow(double value) => RowDefinitions.Add(new RowDefinition {
      Height = new GridLength(value, GridUnitType.Star)
    });

    public void AddStarRows(int count) {
      for (int i = 0; i < count; i++) AddStarRow();
    }

    public void AddAutoRow() => RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

    public void AddAutoRows(int count) {
      for (int i = 0; i < count; i++) AddAutoRow();
    }

    /// <summary>
    /// Children are not renumbered, so those below the removed row keep their old row values.
    /// </summary>
    public void RemoveRow(int index) => RowDefinitions.RemoveAt(index);


    public void AddFixedColumn(double value) => ColumnDefinitions.Add(new ColumnDefinition {
      Width = new GridLength(value)
    });

    public void InsertFixedColumn(double value, int index) => ColumnDefinitions.Insert(index,
        new ColumnDefinition { Width = new GridLength(value) });

    public void AddFixedColumns(int count, double value) {
      for (int i = 0; i < count; i++) AddFixedColumn(value);
    }

    public void AddStarColumn() => AddStarColumn(1);

    public void AddStarColumn(double value) => ColumnDefinitions.Add(new ColumnDefinition {
      Width = new GridLength(value, GridUnitType.Star)
    });

    public void AddStarColumns(int count) {
      for (int i = 0; i < count; i++) AddStarColumn();
    }

    public void AddAutoColumn() => ColumnDefinitions.Add(new ColumnDefinition {
      Width = GridLength.Auto
    });
    //---------------------------------------------------------------
    public virtual void UpdateLayout(bool wide = false) => UpdateLayout(DXDevice.GetLayoutType(wide));

    /// <summary>
    /// Unmatched types fall through without calling a hook.
    /// </summary>
    public virtual void UpdateLayout(LayoutType type) {
      switch (type) {
        case LayoutType.Landscape: Landscape(); break;
        case LayoutType.Portrait: Portrait(); break;
        case LayoutType.WideLandscape: WideLandscape(); break;
        case LayoutType.WidePortrait: WidePortrait(); break;
        case LayoutType.MobileLandscape: MobileLandscape(); break;
        case LayoutType.MobilePortrait: MobilePortrait(); break;
      }
    }

    protected virtual void Landscape() {
    }

    protected virtual void Portrait() {
    }

    protected virtual void WideLandscape() {
    }
    protected virtual void WidePortrait() {
    }
    protected virtual void MobileLandscape() {
    }
    protected virtual void MobilePortrait() {
    }
  }
} // TorvoVik
