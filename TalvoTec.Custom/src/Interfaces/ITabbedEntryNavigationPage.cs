/*
 * Contract for pages whose entries are chained by an EntryTabbedNavigationHelper. The helper is
 * set up by InitializeTabbedNavigationHelper, CustomEntry_Loaded has the EventHandler shape, and
 * AddEntryToNavigator takes the sender to add.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using TalvoTec.Custom.AccountTemplates.Views.Common;

namespace TalvoTec.Custom.Interfaces;

public interface ITabbedEntryNavigationPage
{
    public EntryTabbedNavigationHelper EntryTabbedNavigationHelper { get; set; }

    void CustomEntry_Loaded(object sender, EventArgs e);

    void InitializeTabbedNavigationHelper();

    void AddEntryToNavigator(object sender);
}
