// Stand-in for the banditoth.MAUI.Multilanguage package, which NuGet does not serve here: only the
// members that the app calls. The translator reads the app's resx for the current UI culture.
using System.Resources;
using banditoth.MAUI.Multilanguage.Interfaces;

namespace banditoth.MAUI.Multilanguage.Interfaces
{
	public interface ITranslator
	{
		string GetTranslation(string key);
	}
}

namespace banditoth.MAUI.Multilanguage
{
	public class Translator(Type resourceType) : ITranslator
	{
		private readonly ResourceManager resources = new(resourceType);

		// A key with no text gives back the key.
		public string GetTranslation(string key) => resources.GetString(key) ?? key;
	}

	// {multilingual:Translation Key=…} in XAML.
	public class TranslationExtension : IMarkupExtension<string>
	{
		internal static ITranslator Translator;
		public string Key { get; set; }

		public string ProvideValue(IServiceProvider serviceProvider) => Translator.GetTranslation(Key);
		object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
	}

	public static class MultilanguageExtensions
	{
		public static MauiAppBuilder ConfigureMultilanguage(this MauiAppBuilder builder, Type resourceType)
		{
			TranslationExtension.Translator = new Translator(resourceType);
			builder.Services.AddSingleton(TranslationExtension.Translator);
			return builder;
		}
	}
}
