// Stand-in for Windows UI Automation (UIAutomationClient, UIAutomationTypes and WindowsBase), which
// exists only on Windows. It holds only the members the library calls, plus what a caller needs to play
// the host's part: build a tree of elements and register windows by handle. It answers from that
// tree alone. On Windows the real assemblies take its place.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows
{
  public struct Rect
  {
    public Rect(double x, double y, double width, double height)
    {
      X = x;
      Y = y;
      Width = width;
      Height = height;
    }

    public double X { get; }
    public double Y { get; }
    public double Width { get; }
    public double Height { get; }
  }
}

namespace System.Windows.Automation
{
  /// <summary>
  /// Control types are single instances, compared by reference.
  /// </summary>
  public sealed class ControlType
  {
    private ControlType() { }
    public static readonly ControlType Window = new ControlType();
    public static readonly ControlType Pane = new ControlType();
    public static readonly ControlType Group = new ControlType();
    public static readonly ControlType Table = new ControlType();
    public static readonly ControlType DataGrid = new ControlType();
    public static readonly ControlType DataItem = new ControlType();
    public static readonly ControlType Button = new ControlType();
  }

  /// <summary>
  /// Thrown when an element that is no longer available is read.
  /// </summary>
  public sealed class ElementNotAvailableException : InvalidOperationException
  {
  }

  public sealed class AutomationElement
  {
    private static readonly ConcurrentDictionary<long, AutomationElement> Windows =
      new ConcurrentDictionary<long, AutomationElement>();
    private static int nextRuntimeId;

    private readonly AutomationElementInformation current;
    private readonly int[] runtimeId;
    internal readonly List<AutomationElement> Children = new List<AutomationElement>();
    internal AutomationElement Parent;

    /// <summary>
    /// Set to false to make every later read throw, as for a closed element.
    /// </summary>
    public bool Available = true;

    /// <summary>
    /// An element with a non-zero handle can be found by FromHandle. Without a runtime id the element
    /// gets one of its own; an empty one reads as missing.
    /// </summary>
    public AutomationElement(
      int processId,
      ControlType controlType,
      string automationId,
      Rect boundingRectangle,
      int nativeWindowHandle = 0,
      bool isEnabled = true,
      bool isOffscreen = false,
      int[] runtimeId = null
    )
    {
      current = new AutomationElementInformation
      {
        ProcessId = processId,
        ControlType = controlType,
        AutomationId = automationId,
        BoundingRectangle = boundingRectangle,
        NativeWindowHandle = nativeWindowHandle,
        IsEnabled = isEnabled,
        IsOffscreen = isOffscreen
      };
      this.runtimeId = runtimeId ?? new[] { 42, Interlocked.Increment(ref nextRuntimeId) };
      if (nativeWindowHandle != 0)
        Windows[nativeWindowHandle] = this;
    }

    /// <summary>
    /// Appends child after the children already added and returns it.
    /// </summary>
    public AutomationElement Add(AutomationElement child)
    {
      child.Parent = this;
      Children.Add(child);
      return child;
    }

    /// <summary>
    /// The element registered under the handle, or null if there is none.
    /// </summary>
    public static AutomationElement FromHandle(IntPtr hwnd)
    {
      AutomationElement element;
      return Windows.TryGetValue(hwnd.ToInt64(), out element) ? element : null;
    }

    public AutomationElementInformation Current
    {
      get
      {
        Live();
        return current;
      }
    }

    public int[] GetRuntimeId()
    {
      Live();
      return runtimeId;
    }

    private void Live()
    {
      if (!Available)
        throw new ElementNotAvailableException();
    }

    public struct AutomationElementInformation
    {
      public int ProcessId { get; internal set; }
      public ControlType ControlType { get; internal set; }
      public int NativeWindowHandle { get; internal set; }
      public string AutomationId { get; internal set; }
      public bool IsEnabled { get; internal set; }
      public bool IsOffscreen { get; internal set; }
      public Rect BoundingRectangle { get; internal set; }
    }
  }

  public sealed class TreeWalker
  {
    public static readonly TreeWalker RawViewWalker = new TreeWalker();

    private TreeWalker() { }

    public AutomationElement GetParent(AutomationElement element)
    {
      return element.Parent;
    }

    public AutomationElement GetFirstChild(AutomationElement element)
    {
      return element.Children.Count == 0 ? null : element.Children[0];
    }

    /// <summary>
    /// Null past the last child.
    /// </summary>
    public AutomationElement GetNextSibling(AutomationElement element)
    {
      if (element.Parent == null)
        return null;
      var siblings = element.Parent.Children;
      int next = siblings.IndexOf(element) + 1;
      return next < siblings.Count ? siblings[next] : null;
    }
  }
}
