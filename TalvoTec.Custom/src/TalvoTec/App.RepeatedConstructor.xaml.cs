/*
 * Gives the MAUI application class a constructor whose only work is loading its paired XAML
 * markup.
 */
using ClientLibrariesNET;
using TalvoTec.Resources.Styles.Custom;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using UtilitiesIO;
namespace TalvoTec;

public partial class App : Application
{
    public App()
	{
	
		// Generated from the paired XAML file; builds what that markup declares on this instance.
		this.InitializeComponent();
	}
}
