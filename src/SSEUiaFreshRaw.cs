/*
 * Finds a UI Automation element again in a live window by walking the raw view tree, and accepts
 * it only when its runtime id, AutomationId, process, control type and on-screen state still match
 * what the caller passed. Focus and ModelCells refuse bad input and then run a bounded depth-first
 * search from the window in Resolve. GridTable first proves through GridRoot and GridAncestry that
 * a content element sits under the window, then searches below it for a table and proves that
 * table's chain again before accepting it. Every walk is capped at 2048 reads, a time limit of at
 * most 5000 ms and 16 levels of depth. Each outcome comes back as a SSEUiaFreshRawResult whose
 * Reason string tells why the walk ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation;

/// <summary>
/// Outcome of one lookup. Ok is set only on success, with Element for a single match or Elements,
/// keyed by runtime id string, for model cells. VisitedNodes counts reads and RemainingQueued is
/// the stack size at exit. Reason starts as the focus default; GridTable replaces it, and an early
/// refusal or an exhausted walk leaves the starting value in place.
/// </summary>
public sealed class SSEUiaFreshRawResult
{
  public bool Ok;
  public AutomationElement Element;
  public Hashtable Elements = new Hashtable(StringComparer.Ordinal);
  public int VisitedNodes;
  public int RemainingQueued;
  public int FoundNodes;
  public string Reason = "fresh-focus-element-unbound";
}

public static class SSEUiaFreshRaw
{
  /// <summary>
  /// Joins the runtime id parts with dots, so parts 42, 7 and 3 give "42.7.3". A null array gives
  /// an empty string, which every caller treats as a cycle.
  /// </summary>
  private static string RuntimeId(AutomationElement element)
  {
    int[] parts = element.GetRuntimeId();
    return parts == null ? "" : string.Join(".", parts);
  }

  /// <summary>
  /// Finishes a result, successful or refused: it records the reason and how much work was left
  /// queued.
  /// </summary>
  private static SSEUiaFreshRawResult Finish(
    SSEUiaFreshRawResult result,
    string reason,
    Stack<Entry> stack
  )
  {
    result.Reason = reason;
    // Zero when no stack was built yet, as when Resolve fails before its walk starts.
    result.RemainingQueued = stack == null ? 0 : stack.Count;
    return result;
  }

  /// <summary>
  /// Refuses with Ok false and the default reason unless both ids are non-empty and the expected
  /// type is Table, DataItem or Button. The search itself is Resolve in single-element mode, with
  /// requested null.
  /// </summary>
  public static SSEUiaFreshRawResult Focus(
    IntPtr hwnd,
    int processId,
    string rid,
    string aid,
    string expectedType
  )
  {
    if (
      string.IsNullOrEmpty(rid)
      || string.IsNullOrEmpty(aid)
      || (
        expectedType != "Table"
        && expectedType != "DataItem"
        && expectedType != "Button"
      )
    )
      return new SSEUiaFreshRawResult();
    return Resolve(hwnd, processId, rid, aid, expectedType, null);
  }

  /// <summary>
  /// Looks up 2 to 100 cells at once by runtime id, and all of them must share the one AutomationId
  /// aid. Any empty or repeated id refuses the whole request before the tree is touched, so
  /// Resolve's found.Count == requested.Count test can only pass when every distinct id was
  /// matched.
  /// </summary>
  public static SSEUiaFreshRawResult ModelCells(
    IntPtr hwnd,
    int processId,
    string aid,
    string[] rids
  )
  {
    var result = new SSEUiaFreshRawResult();
    if (
      string.IsNullOrEmpty(aid)
      || rids == null
      || rids.Length < 2
      || rids.Length > 100
    )
      return result;

    var requested = new HashSet<string>(StringComparer.Ordinal);
    foreach (var rid in rids)
    {
      if (string.IsNullOrEmpty(rid) || !requested.Add(rid))
        return result;
    }
    return Resolve(hwnd, processId, null, aid, null, requested);
  }

  /// <summary>
  /// Thrown to abort a grid walk from inside any helper call; GridTable catches it and copies
  /// Reason into the result.
  /// </summary>
  private sealed class GridProofFailure : Exception
  {
    public readonly string Reason;
    public GridProofFailure(string reason) { Reason = reason; }
  }

  /// <summary>
  /// Shared limit for one GridTable call. The stopwatch starts at construction and the read count
  /// lives in the result, so the root proof, every ancestry check and the downward search all draw
  /// on the same time budget and the same 2048 reads.
  /// </summary>
  private sealed class GridBudget
  {
    public readonly SSEUiaFreshRawResult Result;
    private readonly int Milliseconds;
    public readonly Stopwatch Watch = Stopwatch.StartNew();

    public GridBudget(SSEUiaFreshRawResult result, int milliseconds)
    {
      Result = result;
      Milliseconds = milliseconds;
    }

    /// <summary>
    /// Throws once either limit is reached. Callers run it around each UI Automation call, so a
    /// slow call ends the walk as soon as it returns.
    /// </summary>
    public void Check()
    {
      if (Watch.ElapsedMilliseconds >= Milliseconds
        || Result.VisitedNodes >= 2048)
        throw new GridProofFailure("fresh-grid-walk-limited");
    }

    /// <summary>
    /// Counts one visit and snapshots the element's current properties and runtime id, checking the
    /// budget before and after because each read can take time. An element with no runtime id
    /// cannot be tracked in the cycle sets, so it fails as a cycle.
    /// </summary>
    public AutomationElement.AutomationElementInformation Read(
      AutomationElement element,
      out string rid
    )
    {
      Check();
      Result.VisitedNodes++;
      var info = element.Current;
      rid = RuntimeId(element);
      Check();
      if (string.IsNullOrEmpty(rid))
        throw new GridProofFailure("fresh-grid-walk-cycle");
      return info;
    }
  }

  /// <summary>
  /// Accepts a rectangle only if X, Y, Width and Height are finite, fit the int range and match
  /// expected exactly when it is given, and width and height are positive. With expected 10, 20,
  /// 300, 150, a rectangle at 10, 20 sized 300 by 151 fails, and a zero-width one fails even with
  /// no expectation.
  /// </summary>
  private static bool GridRect(
    AutomationElement.AutomationElementInformation current,
    double[] expected
  )
  {
    var rect = current.BoundingRectangle;
    double[] actual = new[] { rect.X, rect.Y, rect.Width, rect.Height };
    for (int i = 0; i < actual.Length; i++)
    {
      if (
        double.IsNaN(actual[i])
        || double.IsInfinity(actual[i])
        || actual[i] < int.MinValue
        || actual[i] > int.MaxValue
        || (expected != null && actual[i] != expected[i])
      )
        return false;
    }
    return actual[2] > 0 && actual[3] > 0;
  }

  /// <summary>
  /// Climbs parent links from element to the window and returns the number of steps: 2 when the
  /// element's parent is the content and the content's parent is the window. At each level it
  /// requires the same process, an AutomationId that extends the parent's id by a dot suffix, and
  /// exactly one child of the parent with that AutomationId, namely the element itself, while every
  /// child names the same parent. The window is accepted only if the content was passed on the way
  /// and the window matches hwnd and the given ids, so a look-alike in another branch is rejected.
  /// </summary>
  private static int GridAncestry(
    AutomationElement element,
    IntPtr hwnd,
    int processId,
    string windowRid,
    string windowAid,
    string contentRid,
    string contentAid,
    GridBudget budget
  )
  {
    var walker = TreeWalker.RawViewWalker;
    // This ancestry witness validates siblings in the immediately held
    // AutomationElement instances; it does not compare a previously cached
    // sibling handle against GetParent results.
    var seen = new HashSet<string>(StringComparer.Ordinal);
    bool foundContent = false;
    for (int depth = 0; depth <= 16 && element != null; depth++)
    {
      string rid;
      var current = budget.Read(element, out rid);
      var aid = current.AutomationId;
      // Meeting a runtime id twice while climbing means the parent links loop.
      if (!seen.Add(rid))
        throw new GridProofFailure("fresh-grid-walk-cycle");
      if (current.ProcessId != processId || string.IsNullOrEmpty(aid))
        throw new GridProofFailure("fresh-grid-root-unbound");
      if (rid == contentRid && aid == contentAid)
        foundContent = true;
      if (current.ControlType == ControlType.Window)
      {
        if (
          !foundContent
          || rid != windowRid
          || aid != windowAid
          || current.NativeWindowHandle != hwnd.ToInt64()
          || !current.IsEnabled
          || current.IsOffscreen
          || !GridRect(current, null)
        )
          throw new GridProofFailure("fresh-grid-root-unbound");
        budget.Check();
        return depth;
      }
      if (depth == 16)
        throw new GridProofFailure("fresh-grid-walk-depth");

      budget.Check();
      var parent = walker.GetParent(element);
      budget.Check();
      if (parent == null)
        throw new GridProofFailure("fresh-grid-root-unbound");
      string parentRid;
      var parentInfo = budget.Read(parent, out parentRid);
      // A parent AutomationId of "A.B" allows a child "A.B.C" but not "A.BC" or "A.B" itself.
      if (
        parentInfo.ProcessId != processId
        || string.IsNullOrEmpty(parentInfo.AutomationId)
        || !aid.StartsWith(parentInfo.AutomationId + ".", StringComparison.Ordinal)
      )
        throw new GridProofFailure("fresh-grid-root-unbound");

      // Every sibling costs two reads, itself and its parent, so wide levels use up the 2048
      // budget quickly.
      var siblings = new HashSet<string>(StringComparer.Ordinal);
      int exactMatches = 0;
      string matchedRuntimeId = "";
      AutomationElement sibling = walker.GetFirstChild(parent);
      budget.Check();
      while (sibling != null)
      {
        string siblingRid;
        var siblingInfo = budget.Read(sibling, out siblingRid);
        if (!siblings.Add(siblingRid))
          throw new GridProofFailure("fresh-grid-walk-cycle");
        budget.Check();
        var siblingParent = walker.GetParent(sibling);
        budget.Check();
        if (siblingParent == null)
          throw new GridProofFailure("fresh-grid-root-unbound");
        string siblingParentRid;
        var siblingParentInfo = budget.Read(siblingParent, out siblingParentRid);
        if (
          siblingParentRid != parentRid
          || siblingParentInfo.AutomationId != parentInfo.AutomationId
          || siblingParentInfo.ProcessId != processId
        )
          throw new GridProofFailure("fresh-grid-root-unbound");
        if (siblingInfo.AutomationId == aid)
        {
          exactMatches++;
          matchedRuntimeId = siblingRid;
        }
        sibling = walker.GetNextSibling(sibling);
        budget.Check();
      }
      // Zero matches means the element is no longer this parent's child; two or more mean its
      // AutomationId is ambiguous at this level.
      if (exactMatches != 1 || matchedRuntimeId != rid)
        throw new GridProofFailure("fresh-grid-root-unbound");

      element = parent;
    }
    // Reached only when element is null at the start.
    throw new GridProofFailure("fresh-grid-root-unbound");
  }

  /// <summary>
  /// Proves the starting point again. The window found from hwnd must still carry windowRid and
  /// windowAid, and the content must still be a Group or Pane with its old ids, enabled, on screen
  /// and at exactly the given rectangle. Returns GridAncestry's step count from the content up to
  /// the window, which GridTable uses as the content's depth.
  /// </summary>
  private static int GridRoot(
    AutomationElement content,
    IntPtr hwnd,
    int processId,
    string contentRid,
    string contentAid,
    string contentType,
    double[] rectangle,
    string windowRid,
    string windowAid,
    GridBudget budget
  )
  {
    budget.Check();
    var windowElement = AutomationElement.FromHandle(hwnd);
    budget.Check();
    if (windowElement == null || content == null)
      throw new GridProofFailure("fresh-grid-root-unbound");

    string windowRidNow;
    var window = budget.Read(windowElement, out windowRidNow);
    if (
      windowRidNow != windowRid
      || window.AutomationId != windowAid
      || window.ProcessId != processId
      || window.ControlType != ControlType.Window
      || window.NativeWindowHandle != hwnd.ToInt64()
    )
      throw new GridProofFailure("fresh-grid-root-unbound");

    string contentRidNow;
    var contentInfo = budget.Read(content, out contentRidNow);
    // Any contentType other than Group or Pane makes this false.
    bool contentTypeMatches = contentType == "Group"
      ? contentInfo.ControlType == ControlType.Group
      : contentType == "Pane"
        && contentInfo.ControlType == ControlType.Pane;
    if (
      !contentTypeMatches
      || contentRidNow != contentRid
      || contentInfo.AutomationId != contentAid
      || contentInfo.ProcessId != processId
      || !contentInfo.IsEnabled
      || contentInfo.IsOffscreen
      || !GridRect(contentInfo, rectangle)
    )
      throw new GridProofFailure("fresh-grid-root-unbound");

    return GridAncestry(
      content,
      hwnd,
      processId,
      windowRid,
      windowAid,
      contentRid,
      contentAid,
      budget
    );
  }

  /// <summary>
  /// Finds the table tableRid/tableAid below a proven content element and returns it only after a
  /// second proof. The AutomationIds must nest by dot prefix, window then content then table, and
  /// budgetMs must be 1 to 5000; otherwise the call returns at once with Ok false and reason
  /// fresh-grid-element-unbound. A GridProofFailure ends the call with its own reason, and any
  /// other exception gives fresh-grid-walk-error.
  /// </summary>
  public static SSEUiaFreshRawResult GridTable(
    IntPtr hwnd,
    int processId,
    AutomationElement content,
    string contentRid,
    string contentAid,
    string contentType,
    double x,
    double y,
    double width,
    double height,
    string windowRid,
    string windowAid,
    string tableRid,
    string tableAid,
    int budgetMs
  )
  {
    var result = new SSEUiaFreshRawResult
    {
      Reason = "fresh-grid-element-unbound"
    };
    if (
      hwnd == IntPtr.Zero
      || processId <= 0
      || content == null
      || string.IsNullOrEmpty(contentRid)
      || string.IsNullOrEmpty(contentAid)
      || string.IsNullOrEmpty(windowRid)
      || string.IsNullOrEmpty(windowAid)
      || string.IsNullOrEmpty(tableRid)
      || string.IsNullOrEmpty(tableAid)
      || !contentAid.StartsWith(windowAid + ".", StringComparison.Ordinal)
      || !tableAid.StartsWith(contentAid + ".", StringComparison.Ordinal)
      || (contentType != "Group" && contentType != "Pane")
      || budgetMs < 1
      || budgetMs > 5000
    )
      return result;

    var budget = new GridBudget(result, budgetMs);
    var expectedRect = new[] { x, y, width, height };
    // Declared outside the try so both catch blocks can report how much was still queued.
    var stack = new Stack<Entry>();
    try
    {
      int contentDepth = GridRoot(
        content,
        hwnd,
        processId,
        contentRid,
        contentAid,
        contentType,
        expectedRect,
        windowRid,
        windowAid,
        budget
      );

      var visited = new HashSet<string>(StringComparer.Ordinal);
      var walker = TreeWalker.RawViewWalker;
      // Depths count from the window, so the 16-level cap also covers the content's own distance.
      // Content at depth 2 leaves 14 levels for its descendants.
      stack.Push(new Entry(content, contentDepth));
      while (stack.Count != 0)
      {
        budget.Check();
        var entry = stack.Pop();
        string rid;
        var info = budget.Read(entry.Element, out rid);
        if (!visited.Add(rid))
          throw new GridProofFailure("fresh-grid-walk-cycle");
        // Nodes of another process and nested windows are skipped without descending into them.
        if (
          info.ProcessId != processId
          || info.ControlType == ControlType.Window
        )
          continue;

        // The table is checked and its rectangle captured, then the whole chain is proved again.
        // That means ancestry from the table, the root, a fresh read that must repeat the same
        // ids, state and exact rectangle, and ancestry once more. A table that moved or resized
        // between the reads fails.
        if (rid == tableRid && info.AutomationId == tableAid)
        {
          if (
            (
              info.ControlType != ControlType.Table
              && info.ControlType != ControlType.DataGrid
            )
            || !info.IsEnabled
            || info.IsOffscreen
            || !GridRect(info, null)
          )
            return Finish(result, "fresh-grid-element-unbound", stack);
          var rect = info.BoundingRectangle;
          var tableRect = new[] { rect.X, rect.Y, rect.Width, rect.Height };

          GridAncestry(
            entry.Element,
            hwnd,
            processId,
            windowRid,
            windowAid,
            contentRid,
            contentAid,
            budget
          );
          GridRoot(
            content,
            hwnd,
            processId,
            contentRid,
            contentAid,
            contentType,
            expectedRect,
            windowRid,
            windowAid,
            budget
          );
          string tableRidNow;
          var again = budget.Read(entry.Element, out tableRidNow);
          if (
            tableRidNow != tableRid
            || again.AutomationId != tableAid
            || again.ProcessId != processId
            || (
              again.ControlType != ControlType.Table
              && again.ControlType != ControlType.DataGrid
            )
            || !again.IsEnabled
            || again.IsOffscreen
            || !GridRect(again, tableRect)
          )
            return Finish(result, "fresh-grid-element-unbound", stack);
          GridAncestry(
            entry.Element,
            hwnd,
            processId,
            windowRid,
            windowAid,
            contentRid,
            contentAid,
            budget
          );
          budget.Check();
          result.Ok = true;
          result.Element = entry.Element;
          result.FoundNodes = 1;
          return Finish(result, "fresh-exact-grid-table", stack);
        }

        // Children are pushed in order and popped last first, so siblings are searched from the
        // last one back. A node at depth 16 may be visited but may not have children.
        var child = walker.GetFirstChild(entry.Element);
        budget.Check();
        if (child != null && entry.Depth >= 16)
          throw new GridProofFailure("fresh-grid-walk-depth");
        var children = new HashSet<string>(StringComparer.Ordinal);
        while (child != null)
        {
          string childRid;
          budget.Read(child, out childRid);
          if (!children.Add(childRid))
            throw new GridProofFailure("fresh-grid-walk-cycle");
          budget.Check();
          var childParent = walker.GetParent(child);
          budget.Check();
          if (childParent == null)
            throw new GridProofFailure("fresh-grid-root-unbound");
          string parentRid;
          var parentInfo = budget.Read(childParent, out parentRid);
          // Each child must name the node just popped as its parent, by runtime id and by
          // AutomationId.
          if (
            parentRid != rid
            || parentInfo.AutomationId != info.AutomationId
            || parentInfo.ProcessId != processId
          )
            throw new GridProofFailure("fresh-grid-root-unbound");
          // Each child is read here and again when popped, plus one read of its parent, so far
          // fewer than 2048 distinct nodes fit.
          if (stack.Count + result.VisitedNodes >= 2048)
            throw new GridProofFailure("fresh-grid-walk-limited");
          stack.Push(new Entry(child, entry.Depth + 1));
          child = walker.GetNextSibling(child);
          budget.Check();
        }
      }
      // The stack ran out without reaching the table, so Ok stays false and the starting reason
      // stays.
      return result;
    }
    catch (GridProofFailure failure)
    {
      return Finish(result, failure.Reason, stack);
    }
    catch
    {
      // Any exception other than GridProofFailure ends the walk with the generic error reason.
      return Finish(result, "fresh-grid-walk-error", stack);
    }
  }

  /// <summary>
  /// Depth-first search from the window at hwnd. With requested null it matches one element by rid
  /// and aid; otherwise it collects every element whose runtime id is in requested. A window that
  /// is missing, in another process, not a Window or on another handle gives the default result
  /// before any walk. Reads, time and depth are capped at 2048, 5000 ms and 16, and unlike
  /// GridTable a limit returns a reason instead of throwing.
  /// </summary>
  private static SSEUiaFreshRawResult Resolve(
    IntPtr hwnd,
    int processId,
    string rid,
    string aid,
    string expectedType,
    HashSet<string> requested
  )
  {
    var result = new SSEUiaFreshRawResult();
    // Stays null until the walk starts, so Finish reports zero queued for an early exception.
    Stack<Entry> stack = null;
    try
    {
      var root = AutomationElement.FromHandle(hwnd);
      if (root == null)
        return result;
      var rootInfo = root.Current;
      if (
        rootInfo.ProcessId != processId
        || rootInfo.ControlType != ControlType.Window
        || rootInfo.NativeWindowHandle != hwnd.ToInt64()
      )
        return result;

      var timer = Stopwatch.StartNew();
      var visited = new HashSet<string>(StringComparer.Ordinal);
      var found = new Hashtable(StringComparer.Ordinal);
      var walker = TreeWalker.RawViewWalker;
      stack = new Stack<Entry>();
      stack.Push(new Entry(root, 0));
      while (stack.Count != 0)
      {
        if (
          result.VisitedNodes >= 2048
          || timer.ElapsedMilliseconds >= 5000
        )
          return Finish(result, "fresh-focus-walk-limited", stack);

        var entry = stack.Pop();
        var current = entry.Element;
        var info = current.Current;
        var rawRid = RuntimeId(current);
        result.VisitedNodes++;
        // A missing or repeated runtime id stops the whole search rather than skipping the node.
        if (string.IsNullOrEmpty(rawRid) || !visited.Add(rawRid))
          return Finish(result, "fresh-focus-walk-cycle", stack);
        if (info.ProcessId != processId)
          continue;
        // The root is the Window at depth 0; any Window below it is skipped together with its
        // subtree.
        if (entry.Depth > 0 && info.ControlType == ControlType.Window)
          continue;

        // In model mode only the runtime id picks a candidate, and the shared aid and DataItem
        // type are required afterwards. A listed id on the wrong element therefore fails the whole
        // call instead of being passed over.
        bool isCandidate = requested == null
          ? rawRid == rid && info.AutomationId == aid
          : requested.Contains(rawRid);
        if (isCandidate)
        {
          // Time is checked again before a single match is accepted.
          if (requested == null && timer.ElapsedMilliseconds >= 5000)
            return Finish(result, "fresh-focus-walk-limited", stack);
          // Model cells must be DataItem. Otherwise expectedType Table accepts Table or DataGrid,
          // Button accepts Button, and DataItem, the only value left after Focus's check, accepts
          // DataItem.
          bool typeMatches = requested != null
            ? info.ControlType == ControlType.DataItem
            : expectedType == "Table"
              ? info.ControlType == ControlType.Table
                || info.ControlType == ControlType.DataGrid
              : expectedType == "Button"
                ? info.ControlType == ControlType.Button
                : info.ControlType == ControlType.DataItem;
          // Disabled elements pass only in model mode; off-screen or zero-sized ones never pass.
          if (
            !typeMatches
            || (
              requested != null
              && info.AutomationId != aid
            )
            || (!info.IsEnabled && requested == null)
            || info.IsOffscreen
            || info.BoundingRectangle.Width <= 0
            || info.BoundingRectangle.Height <= 0
          )
            return Finish(result, "fresh-focus-element-unbound", stack);

          if (requested == null)
          {
            result.Ok = true;
            result.Element = current;
            result.FoundNodes = 1;
            return Finish(result, "fresh-exact-focus-element", stack);
          }

          // The walk still descends into a found cell. With 3 requested ids the result turns Ok on
          // the third match; Elements is filled only then, so a partial match leaves it empty
          // while FoundNodes shows the count.
          found[rawRid] = current;
          result.FoundNodes = found.Count;
          if (found.Count == requested.Count)
          {
            result.Ok = true;
            result.Elements = found;
            return Finish(result, "fresh-exact-model-cells", stack);
          }
        }

        var child = walker.GetFirstChild(current);
        if (child != null && entry.Depth >= 16)
          return Finish(result, "fresh-focus-walk-depth", stack);
        var children = new HashSet<string>(StringComparer.Ordinal);
        while (child != null)
        {
          // Checked for each child, so a wide node can hit the limit partway through its children.
          if (
            stack.Count + result.VisitedNodes >= 2048
            || timer.ElapsedMilliseconds >= 5000
          )
            return Finish(result, "fresh-focus-walk-limited", stack);
          var childRid = RuntimeId(child);
          // Sibling ids are compared only with each other here; repeats across the tree are caught
          // by visited when the node is popped.
          if (string.IsNullOrEmpty(childRid) || !children.Add(childRid))
            return Finish(result, "fresh-focus-walk-cycle", stack);
          stack.Push(new Entry(child, entry.Depth + 1));
          child = walker.GetNextSibling(child);
        }
      }
      // The search ran out of nodes: Ok stays false with the default reason, and in model mode
      // FoundNodes tells how many ids were found.
      return result;
    }
    catch
    {
      return Finish(result, "fresh-focus-walk-error", stack);
    }
  }

  /// <summary>
  /// Pairs an element with its depth below the window, so the depth cap can be checked when its
  /// children are listed.
  /// </summary>
  private sealed class Entry
  {
    public AutomationElement Element;
    public int Depth;
    public Entry(AutomationElement element, int depth)
    {
      Element = element;
      Depth = depth;
    }
  }
}
