// Stand-in for the phone's MAUI platform: starts the app as a device does, provides preferences,
// files, clipboard, share and alerts, and lets a person tap the app's keys at the console.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using M_UgariticAlphabet;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Storage;

namespace MauiHost;

public class Device
{
	private readonly TextReader input;
	private readonly TextWriter output;
	private readonly IServiceProvider services;
	private IWindow window;
	private Platform platform;

	public static void Main(string[] args)
	{
		var device = Start(args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "M_UgariticAlphabet"), Console.In, Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null && line != "quit")
		{
			device.Tap(line);
		}
		device.Quit();
	}

	private Device(IServiceProvider appServices, TextReader input, TextWriter output)
	{
		this.input = input;
		this.output = output;
		services = new Services(appServices, this);
	}

	// Starts the app on the data folder, with input for the answers to alerts and output for what the screen shows.
	public static Device Start(string dataFolder, TextReader input, TextWriter output)
	{
		Directory.CreateDirectory(dataFolder);
		var platform = new Platform();
		DispatcherProvider.SetCurrent(platform);
		SynchronizationContext.SetSynchronizationContext(platform);
		DependencyService.RegisterSingleton<IFontNamedSizeService>(platform);
		SetDefault(typeof(Preferences), "SetDefault", new FilePreferences(Path.Combine(dataFolder, "preferences.json")));
		SetDefault(typeof(FileSystem), "SetCurrent", new DataFileSystem(dataFolder));
		SetDefault(typeof(Clipboard), "SetDefault", new MemoryClipboard());
		SetDefault(typeof(Share), "SetDefault", new ConsoleShare(output));

		var services = MauiProgram.CreateMauiApp().Services;
		var device = new Device(services, input, output) { platform = platform };
		device.window = services.GetRequiredService<IApplication>().CreateWindow(null);
		device.Attach((Element)device.window);
		device.Show();
		device.window.Created();
		device.window.Activated();
		return device;
	}

	// On quit the app goes to sleep, as on a phone, and saves its settings.
	public void Quit()
	{
		window.Deactivated();
		window.Stopped();
	}

	private static void SetDefault(Type type, string method, object implementation) =>
		type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, [implementation]);

	private void Attach(Element element)
	{
		if (element.Handler != null) { return; }
		IElementHandler handler = element is IView ? new StubViewHandler() : new StubElementHandler();
		handler.SetMauiContext(new MauiContext(services));
		element.Handler = handler;
	}

	private Shell Shell => (Shell)((Window)window).Page;
	// The page of the current tab, made as the platform makes it when the tab shows.
	public Page Page => ((IShellContentController)Shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();

	private List<(string Text, Action Tap)> Tappables()
	{
		var list = new List<(string, Action)>();
		foreach (var button in Page.GetVisualTreeDescendants().OfType<Button>()) { list.Add((button.Text, button.SendClicked)); }
		foreach (IMenuItemController item in Page.ToolbarItems) { list.Add((((ToolbarItem)item).Text, item.Activate)); }
		foreach (var tab in Shell.CurrentItem.Items) { list.Add((tab.Title, () => Shell.CurrentItem.CurrentItem = tab)); }
		return list;
	}

	// Prints the shown page: its title, labels, keys, toolbar items and the shell's tabs, each tappable with its number.
	public void Show()
	{
		Attach(Shell);
		Attach(Page);
		output.WriteLine($"== {Page.Title}");
		foreach (var label in Page.GetVisualTreeDescendants().OfType<Label>()) { output.WriteLine(label.Text); }
		var tappables = Tappables();
		output.WriteLine(Numbered(tappables.Select(t => t.Text)));
	}

	private static string Numbered(IEnumerable<string> texts) => string.Join("  ", texts.Select((text, i) => $"[{i + 1}] {text}"));

	// The item with this number or text.
	private static T Pick<T>(List<T> items, string line, Func<T, string> text) =>
		int.TryParse(line, out var number) && number > 0 && number <= items.Count ? items[number - 1] : items.FirstOrDefault(item => text(item) == line);

	// Taps the key, toolbar item or tab with this text or number.
	public void Tap(string line)
	{
		var found = Pick(Tappables(), line, t => t.Text);
		if (found.Tap == null) { output.WriteLine($"no key {line}"); }
		else { found.Tap(); }
		platform.RunPosted();
		Show();
	}

	private Task<bool> Alert(Page page, AlertArguments alert)
	{
		output.WriteLine($"!! {alert.Title}: {alert.Message} [{alert.Accept}] [{alert.Cancel}]");
		return Task.FromResult(input.ReadLine() is { } line && line == alert.Accept);
	}

	private Task<string> ActionSheet(Page page, ActionSheetArguments sheet)
	{
		var buttons = sheet.Buttons.Append(sheet.Cancel).ToList();
		output.WriteLine($"?? {sheet.Title}: {Numbered(buttons)}");
		// An empty line dismisses the sheet, as a tap beside it does on the phone.
		return Task.FromResult(input.ReadLine() is { Length: > 0 } line ? Pick(buttons, line, b => b) ?? sheet.Cancel : null);
	}

	// The services of the platform: MAUI's AlertManager asks them for the alert and action sheet.
	private class Services(IServiceProvider app, Device device) : IKeyedServiceProvider
	{
		public object GetService(Type serviceType) => app.GetService(serviceType);
		public object GetRequiredKeyedService(Type serviceType, object serviceKey) => GetKeyedService(serviceType, serviceKey);
		public object GetKeyedService(Type serviceType, object serviceKey) => serviceKey switch
		{
			"Microsoft.Maui.Controls.DisplayAlert" => new Func<Page, AlertArguments, Task<bool>>(device.Alert),
			"Microsoft.Maui.Controls.DisplayActionSheet" => new Func<Page, ActionSheetArguments, Task<string>>(device.ActionSheet),
			_ => (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey),
		};
	}

	private class StubElementHandler() : ElementHandler<IElement, object>(new PropertyMapper<IElement>())
	{
		protected override object CreatePlatformElement() => new();
	}

	private class StubViewHandler() : ViewHandler<IView, object>(new PropertyMapper<IView>())
	{
		protected override object CreatePlatformView() => new();
	}

	// Runs work at once, on the calling thread, and names font sizes. As the phone's main thread, it
	// keeps what is posted to it, such as the crash of an async event handler, and runs it after the tap.
	private class Platform : SynchronizationContext, IDispatcher, IDispatcherProvider, IFontNamedSizeService
	{
		private readonly Queue<(SendOrPostCallback Work, object State)> posted = new();
		public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));
		public void RunPosted() { while (posted.TryDequeue(out var item)) { item.Work(item.State); } }
		public bool IsDispatchRequired => false;
		public bool Dispatch(Action action) { action(); return true; }
		public bool DispatchDelayed(TimeSpan delay, Action action) { action(); return true; }
		public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
		public IDispatcher GetForCurrentThread() => this;
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 12;
	}

	// Preferences in a file of the data folder, so they last from one start to the next.
	private class FilePreferences(string file) : IPreferences
	{
		private readonly Dictionary<string, string> values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : [];
		public bool ContainsKey(string key, string sharedName) => values.ContainsKey(key);
		public void Remove(string key, string sharedName) { values.Remove(key); Save(); }
		public void Clear(string sharedName) { values.Clear(); Save(); }
		public void Set<T>(string key, T value, string sharedName) { values[key] = Convert.ToString(value, CultureInfo.InvariantCulture); Save(); }
		public T Get<T>(string key, T defaultValue, string sharedName) => values.TryGetValue(key, out var value) ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
		private void Save() => File.WriteAllText(file, JsonSerializer.Serialize(values));
	}

	private class DataFileSystem(string dataFolder) : IFileSystem
	{
		public string AppDataDirectory => dataFolder;
		public string CacheDirectory => Path.GetTempPath();
		public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
		public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
	}

	private class MemoryClipboard : IClipboard
	{
		private string text;
		public bool HasText => !string.IsNullOrEmpty(text);
		public event EventHandler<EventArgs> ClipboardContentChanged;
		public Task SetTextAsync(string text) { this.text = text; ClipboardContentChanged?.Invoke(this, EventArgs.Empty); return Task.CompletedTask; }
		public Task<string> GetTextAsync() => Task.FromResult(text);
	}

	private class ConsoleShare(TextWriter output) : IShare
	{
		public Task RequestAsync(ShareTextRequest request) { output.WriteLine($">> share {request.Title}:\n{request.Text}"); return Task.CompletedTask; }
		public Task RequestAsync(ShareFileRequest request) { output.WriteLine($">> share {request.File.FullPath}"); return Task.CompletedTask; }
		public Task RequestAsync(ShareMultipleFilesRequest request) { output.WriteLine($">> share {string.Join(", ", request.Files.Select(f => f.FullPath))}"); return Task.CompletedTask; }
	}
}
