/*
 * Builds one window with a pane holding a three-row table and a button, then calls Focus,
 * ModelCells and GridTable on that tree and prints each result. The window is created with the
 * same handle that is passed as hwnd, so AutomationElement.FromHandle resolves it. Runtime ids
 * reach the library as dotted text from Rid.
 */
using System;
using System.Windows;
using System.Windows.Automation;

/// <summary>
/// Plays the host's part with the UI Automation stand-in, a window holding a content pane with a
/// table of three cells and a button, then looks them up through the library.
/// </summary>
internal static class Program
{
  private const int ProcessId = 4242;

  private static string Rid(AutomationElement element)
  {
    // Joins the runtime id parts with dots, so {42, 3} becomes "42.3".
    return string.Join(".", element.GetRuntimeId());
  }

  private static void Print(string call, SSEUiaFreshRawResult result)
  {
    Console.WriteLine(
      call + ": Ok " + result.Ok + ", Reason " + result.Reason + ", VisitedNodes "
        + result.VisitedNodes + ", FoundNodes " + result.FoundNodes + ", RemainingQueued "
        + result.RemainingQueued
    );
  }

  private static AutomationElement Element(
    ControlType type,
    string aid,
    double x,
    double y,
    double width,
    double height
  )
  {
    return new AutomationElement(ProcessId, type, aid, new Rect(x, y, width, height));
  }

  private static void Main()
  {
    var hwnd = new IntPtr(0x1001);
    var window = new AutomationElement(
      ProcessId,
      ControlType.Window,
      "w",
      new Rect(0, 0, 800, 600),
      0x1001
    );
    // Automation ids spell the path from the window down, "w" then "w.c" then "w.c.t"; GridTable
    // is given these ids.
    var content = window.Add(Element(ControlType.Pane, "w.c", 10, 40, 600, 400));
    var table = content.Add(Element(ControlType.Table, "w.c.t", 20, 50, 400, 300));
    var cells = new string[3];
    // The three rows share one automation id and are stacked 20 high at y 50, 70 and 90, so only
    // their runtime ids tell them apart.
    for (int i = 0; i < cells.Length; i++)
      cells[i] = Rid(table.Add(Element(ControlType.DataItem, "w.c.t.cell", 20, 50 + 20 * i, 400, 20)));
    var button = content.Add(Element(ControlType.Button, "w.c.ok", 500, 400, 80, 24));

    Print("Focus", SSEUiaFreshRaw.Focus(hwnd, ProcessId, Rid(button), "w.c.ok", "Button"));
    Print("ModelCells", SSEUiaFreshRaw.ModelCells(hwnd, ProcessId, "w.c.t.cell", cells));
    // The pane's rectangle is passed exactly as built (10, 40, 600, 400); the tests expect a
    // different rectangle to fail with fresh-grid-root-unbound.
    Print(
      "GridTable",
      SSEUiaFreshRaw.GridTable(
        hwnd,
        ProcessId,
        content,
        Rid(content),
        "w.c",
        "Pane",
        10,
        40,
        600,
        400,
        Rid(window),
        "w",
        Rid(table),
        "w.c.t",
        1000
      )
    );
  }
}
