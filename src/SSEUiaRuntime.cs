/*
 * Declares plain data holders for a snapshot of a UI Automation tree and its scroll state.
 * SSEUiaSnapshot holds an array of SSEUiaNode plus counters and flags for errors, cycles and
 * limits. SSEUiaNode keeps both plain values and a live AutomationElement, while SSEUiaNodeView
 * and SSEUiaScrollView carry plain values only.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;

public sealed class SSEUiaScrollState
{
  public bool VerticallyScrollable;
  public double VerticalScrollPercent;
  public double VerticalViewSize;
  public bool HorizontallyScrollable;
  public double HorizontalScrollPercent;
}

public sealed class SSEUiaNode
{
  public int Index;
  public int ParentIndex;
  public int Depth;
  public string ControlType;
  public string Name;
  public string AutomationId;
  public int X;
  public int Y;
  public int W;
  public int H;
  public bool Enabled;
  /// <summary>
  /// Typed object, so each of these can hold null as well as a boxed value.
  /// </summary>
  public object Value;
  public object ReadOnly;
  public object Checked;
  public object Selected;
  public SSEUiaScrollState Scroll;
  public string RuntimeId;
  public AutomationElement Element;
}

public sealed class SSEUiaScrollView
{
  public bool vScrollable;
  public double vPercent;
  public double vView;
  public bool hScrollable;
  public double hPercent;
}

/// <summary>
/// Unlike SSEUiaNode it has no AutomationElement field, only strings, numbers, objects and a
/// SSEUiaScrollView.
/// </summary>
public sealed class SSEUiaNodeView
{
  public int i;
  public int p;
  public int d;
  public string type;
  public string name;
  public string aid;
  public int x;
  public int y;
  public int w;
  public int h;
  public bool on;
  public object val;
  public object ro;
  public object @checked;
  public object selected;
  public SSEUiaScrollView scroll;
  public string rid;
}

/// <summary>
/// Counts and flags that describe how a snapshot walk went, kept next to the node array.
/// </summary>
public sealed class SSEUiaSnapshot
{
  public SSEUiaNode[] Nodes;
  public int NodeCount;
  public int WalkErrors;
  public int CycleHits;
  public int ValueErrors;
  public int ScrollErrors;
  public bool Truncated;
  public bool DepthLimited;
  public string CycleRuntimeId = "";
}
