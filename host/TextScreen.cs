/*
 * Render rebuilds the list of printed nodes on every call, and Find calls Render first, so each
 * lookup sees the current screen rather than the last printed one. List item views are made from
 * the list's template once and cached per list and item, so state held in an item view survives
 * between renders until the item leaves the list. Execute splits a line into a verb and plain or
 * quoted arguments, finds the target node, and acts on it. It does this by setting properties,
 * raising the control's own events, or invoking the tap recognizer by reflection. Shell tabs and
 * menu items are appended after the page's nodes, so a page element wins a match against a tab
 * with the same text.
 */
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace TalvoTecHost;

/// <summary>
/// The text screen: prints the page shown, one visible element a line (kind, #x:Name, text, title
/// or placeholder, list items), and carries out the commands on it. An element is found by its
/// x:Name (StyleId), then by its text, title, placeholder or image file: exact first, then
/// case-insensitive containing. Unnamed layouts and frames without a tap are not printed; their
/// children are. The shell's flyout menu items are listed on a "Menu:" line and tapped by text.
/// </summary>
sealed class TextScreen(HeadlessHost host)
{
    /// <summary>
    /// At most 50 items of a list are printed and can be matched; the rest appear only as a count.
    /// </summary>
    const int MaxItems = 50;
    /// <summary>
    /// A non-public member reached by reflection; Tap invokes it with a position callback that
    /// returns null.
    /// </summary>
    static readonly MethodInfo SendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    /// <summary>A printed line: an element, or a list's item line (Item, its List); elements in an item's view carry both too.</summary>
    sealed class Node
    {
        public Element Element;
        /// <summary>
        /// The StyleId, which Match tries before any text.
        /// </summary>
        public string Name;
        /// <summary>
        /// For an item line, the index such as "[2]" followed by the texts of the item's elements
        /// joined with " | ".
        /// </summary>
        public string[] Texts;
        public object Item;
        public Element List;
        /// <summary>
        /// Marks the "[i]" line itself, as distinct from the elements inside the item view, which
        /// share its Item and List.
        /// </summary>
        public bool IsItemLine;
    }

    readonly List<Node> _nodes = new();
    /// <summary>
    /// Per list, the view made for each item, keyed by item equality and kept across renders so an
    /// item reuses its view.
    /// </summary>
    readonly Dictionary<Element, Dictionary<object, View>> _itemViews = new();

    public void Execute(string line)
    {
        var (command, rest) = SplitFirst(line);
        switch (command)
        {
            case "show": return;
            case "back": Back(); return;
            // tap takes the whole rest of the line, so its key may contain spaces. type and pick
            // split off only the first word or quoted phrase as the name.
            case "tap": Tap(Find(Unquote(rest))); return;
            case "type":
                {
                    var (name, text) = SplitFirst(rest);
                    if (Find(name).Element is not InputView input) throw new InvalidOperationException($"{name} does not take text");
                    if (!input.IsEnabled || input.IsReadOnly) throw new InvalidOperationException($"{name} is disabled or read-only");
                    // Setting Text updates bindings and raises TextChanged but not Completed;
                    // "tap" on an Entry raises that.
                    input.Text = Unquote(text);
                    return;
                }
            case "pick":
                {
                    var (name, choice) = SplitFirst(rest);
                    Pick(Find(name), Unquote(choice));
                    return;
                }
            default:
                throw new ArgumentException("commands: tap NAME-or-TEXT | type NAME TEXT | pick NAME ITEM | back | show | wait [MS] | quit");
        }
    }

    public string Render()
    {
        // Nodes are rebuilt from scratch, so Node references from an earlier render no longer
        // match the screen.
        _nodes.Clear();
        var sb = new StringBuilder();
        var window = host.Window;
        var tabs = new List<Node>();
        if (window.Page is Shell shell)
        {
            sb.AppendLine("Shell: " + string.Join(" | ", ShellTabs(shell, tabs)));
            var menu = FlyoutMenuItems(shell).ToList();
            // Menu items become matchable nodes by their text, although they are not elements on
            // the page.
            tabs.AddRange(menu.Select(m => new Node { Element = m, Name = m.StyleId, Texts = [m.Text ?? ""] }));
            if (menu.Count > 0) sb.AppendLine("Menu: " + string.Join(" | ", menu.Select(m => m.Text)));
        }
        var page = CurrentPage();
        // Nothing below the shell lines is printed when no page can be resolved.
        if (page is null or Shell) return sb.AppendLine("== (no page)").ToString();
        var notes = new List<string>();
        if (window.Navigation.ModalStack.Count > 0) notes.Add("modal");
        // A count appears only when there is something to pop; a root page alone prints none.
        if (page.Navigation.NavigationStack.Count > 1) notes.Add("stack " + page.Navigation.NavigationStack.Count);
        sb.AppendLine($"== {page.GetType().Name}{Quote(page.Title)}{(notes.Count > 0 ? $" ({string.Join(", ", notes)})" : "")}");
        foreach (var child in Children(page)) Walk(child, 1, sb, null);
        _nodes.AddRange(tabs);
        return sb.ToString();
    }

    Page CurrentPage()
    {
        var window = host.Window;
        host.EnsureHandler(window.Page);
        // A modal page covers the window's page, so the descent starts at the topmost modal.
        var page = window.Navigation.ModalStack.LastOrDefault() ?? window.Page;
        while (page != null)
        {
            host.EnsureHandler(page);
            // Descends through container pages to the page actually shown: a navigation page's top
            // page, a shell's current page (or its current tab's content, created if not yet
            // made), a tabbed page's selected page, or a flyout page's detail.
            var inner = page switch
            {
                NavigationPage navigation => navigation.CurrentPage,
                Shell shell => shell.CurrentPage ?? (shell.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController)?.GetOrCreateContent(),
                TabbedPage tabbed => tabbed.CurrentPage,
                FlyoutPage flyout => flyout.Detail,
                _ => null,
            };
            // Stops at a page with no inner page, or one that returns itself, so a container with
            // nothing selected is itself the page shown.
            if (inner == null || inner == page) break;
            page = inner;
        }
        return page;
    }

    static IEnumerable<string> ShellTabs(Shell shell, List<Node> nodes)
    {
        foreach (var item in shell.Items.Where(i => i.IsVisible))
            foreach (var section in item.Items.Where(s => s.IsVisible))
                foreach (var content in section.Items.Where(c => c.IsVisible))
                {
                    // A tab's label is the first non-empty value among content title, section
                    // title, item title and route; with all four empty, First throws.
                    var title = new[] { content.Title, section.Title, item.Title, content.Route }.First(t => !string.IsNullOrEmpty(t));
                    nodes.Add(new Node { Element = content, Name = content.StyleId, Texts = [title] });
                    // The star marks the one content that is current at every level of the shell.
                    bool current = shell.CurrentItem == item && item.CurrentItem == section && section.CurrentItem == content;
                    yield return title + (current ? "*" : "");
                }
    }

    /// <summary>The flyout's menu items (a Shell keeps each in an item of its own) that the flyout shows.</summary>
    static IEnumerable<MenuItem> FlyoutMenuItems(Shell shell) =>
        shell.Items.Select(i => i.GetType().GetProperty("MenuItem")?.GetValue(i) as MenuItem)
            .Where(m => m != null && Shell.GetFlyoutItemIsVisible(m));

    void Walk(Element element, int depth, StringBuilder sb, Node item)
    {
        // A hidden element is skipped together with its whole subtree.
        if (element is VisualElement { IsVisible: false }) return;
        var (main, details, texts, control) = Describe(element);
        bool tappable = element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        // An element is printed when it is a control, shows text, has an x:Name or has a tap
        // gesture. Otherwise only its children are printed, at the same depth.
        bool shown = control || texts.Any(t => t.Length > 0) || element.StyleId != null || tappable;
        if (shown)
        {
            // Elements inside an item view carry that item and its list, which Find uses to scope
            // "ITEM > KEY".
            _nodes.Add(new Node { Element = element, Name = element.StyleId, Texts = texts, Item = item?.Item, List = item?.List });
            sb.Append(' ', depth * 2).Append(element.GetType().Name);
            if (element.StyleId != null) sb.Append(" #").Append(element.StyleId);
            sb.Append(main).Append(details);
            if (tappable) sb.Append(" [tap]");
            if (element is VisualElement { IsEnabled: false }) sb.Append(" (disabled)");
            sb.AppendLine();
            depth++;
        }
        // A list's own children are not walked. Its items are printed instead, each with the view
        // its template makes.
        if (element is ItemsView or ListView) WalkItems(element, depth, sb);
        else foreach (var child in Children(element)) Walk(child, depth, sb, item);
    }

    /// <summary>
    /// Snapshots the visual children into a list before they are walked.
    /// </summary>
    static IEnumerable<Element> Children(Element element) =>
        ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().ToList();

    /// <summary>What an element shows: its main text (quoted), further details, the texts it is found by, and whether it is a control.</summary>
    static (string Main, string Details, string[] Texts, bool Control) Describe(Element element)
    {
        switch (element)
        {
            case Label label:
                // Formatted text is the spans' texts joined with no separator.
                var text = label.FormattedText is { } formatted ? string.Concat(formatted.Spans.Select(s => s.Text)) : label.Text;
                return (Quote(text), "", [text ?? ""], false);
            case Button button: return (Quote(button.Text), "", [button.Text ?? ""], true);
            case ImageButton image: return ("", " " + Source(image.Source), [Source(image.Source)], true);
            case InputView input:
                // A password shows one star per character but is still found by its real text.
                var shownText = input is Entry { IsPassword: true } && !string.IsNullOrEmpty(input.Text) ? new string('*', input.Text.Length) : input.Text;
                return (Quote(shownText ?? ""), (input.Placeholder != null ? $" placeholder=\"{input.Placeholder}\"" : "") + (input.IsReadOnly ? " (read-only)" : ""),
                    [input.Text ?? "", input.Placeholder ?? ""], true);
            case Picker picker:
                // An out-of-range SelectedIndex, such as -1 for nothing selected, prints
                // selected="".
                var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : null;
                return ("", $" title=\"{picker.Title}\" selected=\"{selected}\" items: {Join(picker.Items)}", [picker.Title ?? "", selected ?? ""], true);
            // Dates, times, switches, sliders and steppers carry no texts, so they are found only
            // by name or by their kind.
            case DatePicker date: return ($" {date.Date:yyyy-MM-dd}", "", [], true);
            case TimePicker time: return ($" {time.Time:hh\\:mm}", "", [], true);
            case CheckBox check: return (check.IsChecked ? " [x]" : " [ ]", "", [check.IsChecked ? "[x]" : "[ ]"], true);
            case Switch toggle: return (toggle.IsToggled ? " on" : " off", "", [], true);
            case RadioButton radio: return (Quote(radio.Content?.ToString()), radio.IsChecked ? " (o)" : " ( )", [radio.Content?.ToString() ?? ""], true);
            case Slider slider: return ($" {slider.Value}", "", [], true);
            case Stepper stepper: return ($" {stepper.Value}", "", [], true);
            // A spinner counts as a control only while it runs, so an idle unnamed one is not
            // printed.
            case ActivityIndicator busy: return (busy.IsRunning ? " (busy)" : "", "", [], busy.IsRunning);
            case ProgressBar progress: return ($" {progress.Progress:P0}", "", [], true);
            case WebView web: return ($" {(web.Source as UrlWebViewSource)?.Url}", "", [], true);
            case Image image: return ($" {Source(image.Source)}", "", [Source(image.Source)], false);
            case ItemsView or ListView:
                var count = Items(element).Count;
                // The empty text is shown only when EmptyView is a string; a view used as
                // EmptyView is not described.
                var empty = count == 0 && element is ItemsView { EmptyView: string none } ? $" empty: \"{none}\"" : "";
                return ($" items({count})", empty, [], true);
            default: return ("", "", [], false);
        }
    }

    void WalkItems(Element list, int depth, StringBuilder sb)
    {
        var items = Items(list);
        // Views from the last render are taken out of old as their items reappear, so whatever
        // remains belongs to items no longer shown.
        var old = _itemViews.GetValueOrDefault(list) ?? new();
        var views = new Dictionary<object, View>();
        for (int i = 0; i < Math.Min(items.Count, MaxItems); i++)
        {
            var item = items[i];
            // A null item never gets a cached view, so its view is made anew on each render.
            var view = item != null && old.Remove(item, out var kept) ? kept : MakeItemView(list, item);
            // When the same item appears twice, TryAdd keeps the first view, and the second
            // occurrence's view is not cached.
            if (view != null && item != null) views.TryAdd(item, view);
            // Without a template view, the item line stands for the list itself, so tapping it
            // selects the item.
            var node = new Node { Element = view ?? list, Item = item, List = list, IsItemLine = true };
            _nodes.Add(node);
            // Marks where the item's own element nodes begin, so the item line's search texts can
            // be gathered after the walk.
            int first = _nodes.Count;
            sb.Append(' ', depth * 2).AppendLine($"[{i}]" + (view == null ? Quote(item?.ToString()) : ""));
            if (view != null) Walk(view, depth + 1, sb, node);
            // An item view showing "Alice" and "90" gives Texts ["[0]", "Alice | 90"]. It is then
            // found by "[0]", by "Alice | 90", or by any text containing "Alice".
            var shown = view == null ? [item?.ToString() ?? ""] : _nodes.Skip(first).SelectMany(n => n.Texts).Where(t => t.Length > 0);
            node.Texts = [$"[{i}]", string.Join(" | ", shown)];
        }
        if (items.Count > MaxItems) sb.Append(' ', depth * 2).AppendLine($"... {items.Count - MaxItems} more");
        // Views of items that left the list are detached from it, so they no longer appear among
        // its descendants.
        foreach (var gone in old.Values) gone.Parent = null;
        _itemViews[list] = views;
    }

    static List<object> Items(Element list)
    {
        var (source, grouped) = list switch
        {
            GroupableItemsView g => (g.ItemsSource, g.IsGrouped),
            ItemsView v => (v.ItemsSource, false),
            ListView l => (l.ItemsSource, l.IsGroupingEnabled),
            _ => (null, false),
        };
        var items = source?.Cast<object>() ?? [];
        // Grouped sources are flattened one level: a group that is a non-string enumerable yields
        // its items, and anything else counts as one item.
        return (grouped ? items.SelectMany(g => g as IEnumerable is { } e and not string ? e.Cast<object>() : [g]) : items).ToList();
    }

    /// <summary>The view a list's template makes for an item, bound to it and parented to the list.</summary>
    static View MakeItemView(Element list, object item)
    {
        // Anything that is not an ItemsView is taken as a ListView; only those two kinds reach
        // here from WalkItems.
        var template = list is ItemsView items ? items.ItemTemplate : ((ListView)list).ItemTemplate;
        if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, list);
        var content = template?.CreateContent();
        // A TextCell is bound first so its Text and Detail are evaluated. It is then replaced by a
        // Label with the fixed text "Text - Detail".
        if (content is TextCell cell)
        {
            cell.BindingContext = item;
            content = new Label { Text = cell.Text + (string.IsNullOrEmpty(cell.Detail) ? "" : " - " + cell.Detail) };
        }
        if (content is ViewCell viewCell) content = viewCell.View;
        if (content is not View view) return null;
        view.BindingContext = item;
        // Parenting the view to the list lets Find scope by ancestry and lets Tap climb from an
        // item's element up to the list.
        view.Parent = list;
        return view;
    }

    /// <summary>Finds "KEY", or "OUTER > KEY": KEY within OUTER's element or list item.</summary>
    Node Find(string key)
    {
        // Rendering first means lookups still work when the screen has changed since it was last
        // printed.
        Render();
        IEnumerable<Node> scope = _nodes;
        // Only the first " > " splits the key, so KEY itself may contain " > ".
        var parts = key.Split(" > ", 2);
        if (parts.Length == 2)
        {
            var outer = Match(_nodes, parts[0]) ?? throw new InvalidOperationException($"nothing named or showing \"{parts[0]}\" on the screen");
            // Inside a list item, the scope is the nodes of the same list and an equal item.
            // Otherwise it is the outer element's descendants. The outer node itself is always
            // excluded.
            scope = _nodes.Where(n => n != outer && (outer.List != null
                ? n.List == outer.List && Equals(n.Item, outer.Item)
                : Ancestors(n.Element).Contains(outer.Element)));
            key = parts[1];
        }
        return Match(scope.ToList(), key) ?? throw new InvalidOperationException($"nothing named or showing \"{key}\" on the screen");
    }

    /// <summary>
    /// Each tier is tried over all nodes before the next. An exact text deep in the page therefore
    /// beats a containing match on the first line, and within a tier the first node in screen order
    /// wins.
    /// </summary>
    static Node Match(List<Node> nodes, string key) =>
        nodes.FirstOrDefault(n => n.Name == key)
        ?? nodes.FirstOrDefault(n => string.Equals(n.Name, key, StringComparison.OrdinalIgnoreCase))
        ?? nodes.FirstOrDefault(n => n.Texts.Contains(key))
        ?? nodes.FirstOrDefault(n => n.Texts.Any(t => string.Equals(t, key, StringComparison.OrdinalIgnoreCase)))
        ?? nodes.FirstOrDefault(n => key.Length > 0 && n.Texts.Any(t => t.Contains(key, StringComparison.OrdinalIgnoreCase)))
        ?? nodes.FirstOrDefault(n => n.Element.GetType().Name == key); // an unnamed control by its kind (OUTER > CheckBox)

    static IEnumerable<Element> Ancestors(Element element)
    {
        for (var e = element.Parent; e != null; e = e.Parent) yield return e;
    }

    void Tap(Node node)
    {
        var element = node.Element;
        if (element is VisualElement { IsEnabled: false }) throw new InvalidOperationException($"{element.GetType().Name} is disabled");
        switch (element)
        {
            case ShellContent content:
                // A ShellContent's parent is its section, and the section's parent is its item.
                var section = (ShellSection)content.Parent;
                var item = (ShellItem)section.Parent;
                section.CurrentItem = content;
                // As the platform's tab bar does: the section is proposed to the shell (Navigating), so the page left gets
                // NavigatedFrom and the page shown NavigatedTo again.
                ((IShellItemController)item).ProposeSection(section, true);
                ((Shell)item.Parent).CurrentItem = item;
                return;
            // A button carrying its own tap gesture (and no Clicked) gets the tap, as a pointer tap would.
            case Button or ImageButton when TapOf(element) == null: ((IButtonController)element).SendClicked(); return;
            case MenuItem menuItem: ((IMenuItemController)menuItem).Activate(); return;
            case CheckBox check: check.IsChecked = !check.IsChecked; return;
            case Switch toggle: toggle.IsToggled = !toggle.IsToggled; return;
            case RadioButton radio: radio.IsChecked = true; return;
            // Tapping an Entry raises Completed, and tapping a SearchBar raises its search button
            // press; neither is focused.
            case Entry entry: ((IEntry)entry).Completed(); return;
            case SearchBar search: ((ISearchBarController)search).OnSearchButtonPressed(); return;
        }
        // A tap gesture on the element or the nearest parent carrying one (within the item, for a list's
        // item); where the element or a parent is a control (ContentView) without its own, the tap of its
        // first visible descendant carrying one (a control whose tap sits on a child image).
        for (var e = element == node.List ? null : element; e != null && e != node.List && e is not Page; e = e.Parent)
        {
            // Tapping a Label inside a Grid that carries a tap gesture climbs to the Grid and
            // sends the Grid's tap. A list's item line has the list as its element and skips the
            // climb.
            var carrier = TapOf(e) != null ? e
                : e == element || e is ContentView ? Descendants(e).FirstOrDefault(d => TapOf(d) != null) : null;
            if (carrier != null)
            {
                // Handlers receive the tapped element as sender, and no position is available to
                // them.
                SendTapped.Invoke(TapOf(carrier), [carrier, (Func<IElement, Point?>)(_ => null)]);
                return;
            }
        }
        // With no tap gesture found, an item's list selects the item.
        if (node.List != null) { Select(node.List, node.Item); return; }
        throw new InvalidOperationException($"{element.GetType().Name} cannot be tapped");
    }

    static TapGestureRecognizer TapOf(Element element) =>
        element is View view ? view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() : null;

    static IEnumerable<Element> Descendants(Element element) =>
        Children(element).Where(c => c is not VisualElement { IsVisible: false }).SelectMany(c => Descendants(c).Prepend(c));

    static void Select(Element list, object item)
    {
        switch (list)
        {
            case ListView listView:
                // The selection is set first. The ItemTapped event's backing field is then read by
                // reflection and invoked with the item and its index; with no subscribers the
                // event is skipped.
                listView.SelectedItem = item;
                var tapped = typeof(ListView).GetField(nameof(ListView.ItemTapped), BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(listView);
                (tapped as EventHandler<ItemTappedEventArgs>)?.Invoke(listView, new ItemTappedEventArgs(null, item, Items(list).IndexOf(item)));
                return;
            case SelectableItemsView { SelectionMode: SelectionMode.Multiple } multiple:
                // Multiple selection toggles, so picking an already selected item removes it.
                if (!multiple.SelectedItems.Remove(item)) multiple.SelectedItems.Add(item);
                return;
            case SelectableItemsView { SelectionMode: SelectionMode.Single } single: single.SelectedItem = item; return;
            // A carousel is moved to the item by setting CurrentItem.
            case CarouselView carousel: carousel.CurrentItem = item; return;
            default: throw new InvalidOperationException("the list does not select items (SelectionMode None) and the item has no tap");
        }
    }

    void Pick(Node node, string choice)
    {
        switch (node.Element)
        {
            case Picker picker: picker.SelectedIndex = Choose(picker.Items.ToList(), choice); return;
            // Dates, times and slider values are parsed in the invariant culture, so "0.5" means
            // one half on any machine. Bad input throws a FormatException, which the loop reports.
            case DatePicker date: date.Date = DateTime.Parse(choice, CultureInfo.InvariantCulture); return;
            case TimePicker time: time.Time = TimeSpan.Parse(choice, CultureInfo.InvariantCulture); return;
            case Slider slider: slider.Value = double.Parse(choice, CultureInfo.InvariantCulture); return;
            // Picking applies to a list or to any line of one. The choice is matched against the
            // item lines' joined texts, not against their "[i]" texts.
            case var list when node.IsItemLine || list is ItemsView or ListView:
                var owner = node.IsItemLine ? node.List : list;
                var lines = _nodes.Where(n => n.IsItemLine && n.List == owner).ToList();
                Select(owner, lines[Choose(lines.Select(n => n.Texts[1]).ToList(), choice)].Item);
                return;
            default: throw new InvalidOperationException($"{node.Element.GetType().Name} has nothing to pick");
        }
    }

    static int Choose(List<string> options, string choice)
    {
        // With options ["Red", "Green"], "Green" matches exactly, "green" by case, and "ree" by
        // containing. "1" selects by index only when no option contains "1".
        int index = options.IndexOf(choice);
        if (index < 0) index = options.FindIndex(o => string.Equals(o, choice, StringComparison.OrdinalIgnoreCase));
        if (index < 0) index = options.FindIndex(o => o.Contains(choice, StringComparison.OrdinalIgnoreCase));
        if (index < 0 && int.TryParse(choice, out var number) && number >= 0 && number < options.Count) index = number;
        return index >= 0 ? index : throw new InvalidOperationException($"no item \"{choice}\" in: {Join(options)}");
    }

    void Back()
    {
        var window = host.Window;
        // The window's own back handling is tried first; a modal is popped only when that reports
        // nothing was handled.
        if (((IWindow)window).BackButtonClicked()) return;
        // The pop runs on the loop and finishes during the next settle, and any failure is
        // reported there.
        if (window.Navigation.ModalStack.Count > 0) HeadlessHost.Fire(window.Navigation.PopModalAsync());
        else throw new InvalidOperationException("nothing to go back to");
    }

    static (string Head, string Tail) SplitFirst(string text)
    {
        text = text.TrimStart();
        // A leading quote ends at the next quote, so "\"Save all\" now" splits into Save all and
        // now. With no closing quote, IndexOf gives -1, end becomes 0, and the whole text becomes
        // the head.
        int end = text.StartsWith('"') ? text.IndexOf('"', 1) + 1 : text.IndexOf(' ');
        if (end <= 0) end = text.Length;
        return (Unquote(text[..end]), text[end..].Trim());
    }

    /// <summary>
    /// Only one pair of enclosing quotes is removed; inner quotes stay.
    /// </summary>
    static string Unquote(string text) =>
        text.Length >= 2 && text.StartsWith('"') && text.EndsWith('"') ? text[1..^1] : text;

    /// <summary>
    /// Line breaks become \n so each element stays on one screen line. Null prints nothing at all,
    /// while an empty text prints "".
    /// </summary>
    static string Quote(string text) => text == null ? "" : $" \"{text.ReplaceLineEndings("\\n")}\"";
    static string Join(IEnumerable<string> items) => string.Join(" | ", items);
    /// <summary>
    /// Only file and URI sources are named; any other source gives an empty text.
    /// </summary>
    static string Source(ImageSource source) => (source as FileImageSource)?.File ?? (source as UriImageSource)?.Uri?.ToString() ?? "";
}
