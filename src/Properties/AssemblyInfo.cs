using System.Windows;

// Generic theme dictionary (Themes/Generic.xaml) lies in this assembly
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
