/*
 * Checks Focus, ModelCells and GridTable against small trees built per test, asserting each
 * result's reason text and its node counts. Every test builds a new Host, whose window is
 * registered under a handle not used before. This matters because the handle registry is static
 * and would otherwise hand one test's window to another. Most trees hang off Host.Content, and the
 * cases cover refused requests, match rules, and walks that stop on depth, size, repeated ids or
 * unreadable elements.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using Xunit;

public class SSEUiaFreshRawTests
{
  private const int Pid = 500;
  /// <summary>
  /// Every element added through Add gets this rectangle. The content pane therefore matches Grid's
  /// default rectangle (10, 10, 100, 50), and only a changed x breaks it.
  /// </summary>
  private static readonly Rect Box = new Rect(10, 10, 100, 50);
  /// <summary>
  /// Advanced once per Host, so each window gets its own handle, starting at 0x2000.
  /// </summary>
  private static int nextHandle = 0x2000;

  private static string Rid(AutomationElement element)
  {
    return string.Join(".", element.GetRuntimeId());
  }

  private static AutomationElement Add(AutomationElement parent, ControlType type, string aid)
  {
    return parent.Add(new AutomationElement(Pid, type, aid, Box));
  }

  /// <summary>
  /// A window "w" of its own handle holding a content pane "w.c" at Box.
  /// </summary>
  private sealed class Host
  {
    public readonly IntPtr Hwnd;
    public readonly AutomationElement Window;
    public readonly AutomationElement Content;

    public Host()
    {
      int handle = nextHandle++;
      Hwnd = new IntPtr(handle);
      Window = new AutomationElement(Pid, ControlType.Window, "w", new Rect(0, 0, 800, 600), handle);
      Content = Add(Window, ControlType.Pane, "w.c");
    }

    public SSEUiaFreshRawResult Focus(AutomationElement element, string expectedType)
    {
      // Passes the element's own runtime id and automation id, so only the expected type name
      // varies between calls.
      return SSEUiaFreshRaw.Focus(Hwnd, Pid, Rid(element), element.Current.AutomationId, expectedType);
    }

    public SSEUiaFreshRawResult Grid(string tableRid, string tableAid, double x = 10, int budgetMs = 1000)
    {
      // The content pane is described by its element, ids, the type name "Pane" and its rectangle,
      // followed by the window's ids, then the table's ids and the time budget.
      return SSEUiaFreshRaw.GridTable(
        Hwnd,
        Pid,
        Content,
        Rid(Content),
        "w.c",
        "Pane",
        x,
        10,
        100,
        50,
        Rid(Window),
        "w",
        tableRid,
        tableAid,
        budgetMs
      );
    }
  }

  [Fact]
  public void FocusFindsElementByRuntimeAndAutomationId()
  {
    var host = new Host();
    var button = Add(host.Content, ControlType.Button, "w.c.ok");
    var result = host.Focus(button, "Button");
    Assert.True(result.Ok);
    Assert.Equal("fresh-exact-focus-element", result.Reason);
    Assert.Same(button, result.Element);
  }

  [Fact]
  public void ModelCellsReturnsCellsKeyedByRuntimeId()
  {
    var host = new Host();
    var table = Add(host.Content, ControlType.Table, "w.c.t");
    var first = Add(table, ControlType.DataItem, "cell");
    Add(table, ControlType.DataItem, "cell");
    var last = Add(table, ControlType.DataItem, "cell");
    // The middle cell is not asked for, so exactly two elements come back, keyed by their dotted
    // runtime ids.
    var result = SSEUiaFreshRaw.ModelCells(host.Hwnd, Pid, "cell", new[] { Rid(first), Rid(last) });
    Assert.True(result.Ok);
    Assert.Equal("fresh-exact-model-cells", result.Reason);
    Assert.Equal(2, result.Elements.Count);
    Assert.Same(first, result.Elements[Rid(first)]);
    Assert.Same(last, result.Elements[Rid(last)]);
  }

  [Fact]
  public void GridTableFindsTableInsideContent()
  {
    var host = new Host();
    var table = Add(host.Content, ControlType.Table, "w.c.t");
    var result = host.Grid(Rid(table), "w.c.t");
    Assert.True(result.Ok);
    Assert.Equal("fresh-exact-grid-table", result.Reason);
    Assert.Same(table, result.Element);
  }

  [Fact]
  public void BadRequestsAreRefusedBeforeAnyRead()
  {
    var host = new Host();
    var button = Add(host.Content, ControlType.Button, "w.c.ok");
    var table = Add(host.Content, ControlType.Table, "w.c.t");
    // Each request is wrong in one way: the type name, the process id (one off), a handle never
    // registered, the automation id, a repeated runtime id, or a list of 101 ids.
    var refused = new[]
    {
      host.Focus(button, "Pane"),
      SSEUiaFreshRaw.Focus(host.Hwnd, Pid + 1, Rid(button), "w.c.ok", "Button"),
      SSEUiaFreshRaw.Focus(new IntPtr(1), Pid, Rid(button), "w.c.ok", "Button"),
      SSEUiaFreshRaw.ModelCells(host.Hwnd, Pid, "w.c.ok", new[] { Rid(button) }),
      SSEUiaFreshRaw.ModelCells(host.Hwnd, Pid, "w.c.ok", new[] { Rid(button), Rid(button) }),
      SSEUiaFreshRaw.ModelCells(host.Hwnd, Pid, "w.c.ok", Enumerable.Range(0, 101).Select(i => i.ToString()).ToArray()),
    };
    foreach (var result in refused)
    {
      Assert.False(result.Ok);
      Assert.Equal("fresh-focus-element-unbound", result.Reason);
      // No node is visited, so each request is refused before the tree is walked.
      Assert.Equal(0, result.VisitedNodes);
    }
    // The first call gives a table automation id that does not lie under "w.c"; the second gives a
    // zero budget.
    foreach (var result in new[] { host.Grid(Rid(table), "w.t"), host.Grid(Rid(table), "w.c.t", budgetMs: 0) })
    {
      Assert.Equal("fresh-grid-element-unbound", result.Reason);
      Assert.Equal(0, result.VisitedNodes);
    }
  }

  [Fact]
  public void MatchNeedsTypeStateAndSize()
  {
    var host = new Host();
    var grid = Add(host.Content, ControlType.DataGrid, "w.c.g");
    var cell = Add(host.Content, ControlType.DataItem, "w.c.d");
    var disabled = host.Content.Add(new AutomationElement(Pid, ControlType.Button, "w.c.b1", Box, isEnabled: false));
    var offscreen = host.Content.Add(new AutomationElement(Pid, ControlType.Button, "w.c.b2", Box, isOffscreen: true));
    // Zero height, so the element has no area even though it is enabled and onscreen.
    var flat = host.Content.Add(new AutomationElement(Pid, ControlType.Button, "w.c.b3", new Rect(10, 10, 100, 0)));
    // A DataGrid is accepted when "Table" is asked for.
    Assert.True(host.Focus(grid, "Table").Ok);
    Assert.True(host.Focus(cell, "DataItem").Ok);
    foreach (var result in new[]
    {
      host.Focus(cell, "Button"),
      host.Focus(disabled, "Button"),
      host.Focus(offscreen, "Button"),
      host.Focus(flat, "Button")
    })
    {
      Assert.False(result.Ok);
      Assert.Equal("fresh-focus-element-unbound", result.Reason);
    }
  }

  [Fact]
  public void ModelCellsTakeDisabledCellsButNoOtherAutomationIdOrMissingCell()
  {
    var host = new Host();
    var on = Add(host.Content, ControlType.DataItem, "cell");
    var off = host.Content.Add(new AutomationElement(Pid, ControlType.DataItem, "cell", Box, isEnabled: false));
    var other = Add(host.Content, ControlType.DataItem, "other");
    // A disabled cell is still accepted by ModelCells, unlike in Focus.
    Assert.True(SSEUiaFreshRaw.ModelCells(host.Hwnd, Pid, "cell", new[] { Rid(on), Rid(off) }).Ok);

    var wrongId = SSEUiaFreshRaw.ModelCells(host.Hwnd, Pid, "cell", new[] { Rid(on), Rid(other) });
    Assert.False(wrongId.Ok);
    Assert.Equal("fresh-focus-element-unbound", wrongId.Reason);

    var missing = SSEUiaFreshRaw.ModelCells(host.Hwnd, Pid, "cell", new[] { Rid(on), "9.9" });
    Assert.False(missing.Ok);
    Assert.Equal(1, missing.FoundNodes);
    // One of the two cells was found, yet no elements are returned, so a partial set yields
    // nothing.
    Assert.Empty(missing.Elements);
  }

  [Fact]
  public void OtherProcessesAndNestedWindowsAreSkipped()
  {
    var host = new Host();
    var foreign = host.Content.Add(new AutomationElement(Pid + 1, ControlType.Group, "w.c.f", Box));
    var nested = Add(host.Content, ControlType.Window, "w.c.n");
    // One table sits under an element of another process, the other under a nested window. Neither
    // table should be reached.
    var hidden = new[] { Add(foreign, ControlType.Table, "w.c.f.t"), Add(nested, ControlType.Table, "w.c.n.t") };
    foreach (var table in hidden)
    {
      Assert.False(host.Focus(table, "Table").Ok);
      Assert.Equal("fresh-grid-element-unbound", host.Grid(Rid(table), table.Current.AutomationId).Reason);
    }
  }

  [Fact]
  public void WalksStopWithTheirReasons()
  {
    Action<Action<AutomationElement>, string, string> check = (build, focusReason, gridReason) =>
    {
      var host = new Host();
      build(host.Content);
      // Runtime id "9.9" matches nothing in these trees, so the walk goes on until the tree's
      // shape stops it. Both calls must then report the matching stop reason.
      var focus = SSEUiaFreshRaw.Focus(host.Hwnd, Pid, "9.9", "w.c.t", "Table");
      Assert.Equal(focusReason, focus.Reason);
      Assert.Equal(gridReason, host.Grid("9.9", "w.c.t").Reason);
    };
    // The content sits at depth 1, so a chain of 15 ends in a leaf at depth 16, which is allowed.
    Action<AutomationElement, int> chain = (parent, length) =>
    {
      for (int i = 0; i < length; i++)
        parent = Add(parent, ControlType.Group, "g");
    };
    check(content => chain(content, 15), "fresh-focus-element-unbound", "fresh-grid-element-unbound");
    // Sixteen links end in a leaf at depth 17, one past the deepest allowed.
    check(content => chain(content, 16), "fresh-focus-walk-depth", "fresh-grid-walk-depth");
    check(
      content =>
      {
        // 2048 sibling buttons make both walks stop with the walk-limited reason.
        for (int i = 0; i < 2048; i++)
          Add(content, ControlType.Button, "b");
      },
      "fresh-focus-walk-limited",
      "fresh-grid-walk-limited"
    );
    check(
      content =>
      {
        // Two siblings share the runtime id {7, 7}, which both walks report as a cycle.
        content.Add(new AutomationElement(Pid, ControlType.Button, "a", Box, runtimeId: new[] { 7, 7 }));
        content.Add(new AutomationElement(Pid, ControlType.Button, "b", Box, runtimeId: new[] { 7, 7 }));
      },
      "fresh-focus-walk-cycle",
      "fresh-grid-walk-cycle"
    );
    // An empty runtime id is reported the same way as a repeated one.
    check(
      content => content.Add(new AutomationElement(Pid, ControlType.Button, "a", Box, runtimeId: new int[0])),
      "fresh-focus-walk-cycle",
      "fresh-grid-walk-cycle"
    );
    // Marking the element unavailable makes every read of it throw ElementNotAvailableException,
    // which is reported as a walk error.
    check(content => Add(content, ControlType.Button, "a").Available = false, "fresh-focus-walk-error", "fresh-grid-walk-error");
  }

  [Fact]
  public void GridTableNeedsContentRectangleAndAutomationIdPath()
  {
    var host = new Host();
    var table = Add(host.Content, ControlType.Table, "w.c.t");
    // The pane is at x 10, so a rectangle given at x 11 fails to match the content root.
    Assert.Equal("fresh-grid-root-unbound", host.Grid(Rid(table), "w.c.t", x: 11).Reason);

    // The table's automation id "w.c.x.t" claims a parent "w.c.x", but its real parent is "w.x",
    // so the id path does not hold.
    var offPath = Add(Add(host.Content, ControlType.Group, "w.x"), ControlType.Table, "w.c.x.t");
    Assert.Equal("fresh-grid-root-unbound", host.Grid(Rid(offPath), "w.c.x.t").Reason);

    // Two siblings of automation id "w.c.t", the table last.
    var repeated = new Host();
    Add(repeated.Content, ControlType.Button, "w.c.t");
    table = Add(repeated.Content, ControlType.Table, "w.c.t");
    // Two siblings carry the id "w.c.t", and the table is refused even though it comes last.
    Assert.Equal("fresh-grid-root-unbound", repeated.Grid(Rid(table), "w.c.t").Reason);
  }

  [Fact]
  public void GridTableRefusingTheFoundTableReportsWhatIsStillQueued()
  {
    var host = new Host();
    Add(host.Content, ControlType.Button, "w.c.ok");
    // The table is disabled, so it is found but refused.
    var table = host.Content.Add(new AutomationElement(Pid, ControlType.Table, "w.c.t", Box, isEnabled: false));
    var result = host.Grid(Rid(table), "w.c.t");
    Assert.False(result.Ok);
    Assert.Equal("fresh-grid-element-unbound", result.Reason);
    // One node was still waiting in the queue when the walk ended on the refused table.
    Assert.Equal(1, result.RemainingQueued);
  }
}
