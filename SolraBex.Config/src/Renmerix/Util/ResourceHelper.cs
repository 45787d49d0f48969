/*
 * Builds pack URIs into the application's own resources. From them it loads images, icons,
 * resource dictionaries and resources looked up by key. A leading slash is added to folder
 * arguments when missing, so "images" and "/images" give the same URI.
 */
using CSUtil = Renmerix.CSContracts.Util.WpfUtil;
using System;
using System.Windows;
using System.Windows.Media;

namespace Renmerix.Util
{
    static class ResourceHelper
    {
        public static ImageSource GetImageSource(string name)
        {
            return CSUtil.UriToImageSource("pack://application:,,,/Images/" + name + ".png");
        }

        public static ImageSource GetIconSource(string name)
        {
            return CSUtil.UriToImageSource("pack://application:,,,/" + name + ".ico");
        }

        public static System.Drawing.Icon GetDrawingIcon(string name, string path = "images")
        {
            if (!string.IsNullOrEmpty(path))
                path = CSContracts.Util.StringUtil.PrependIfNotStartsWith(path, "/");

            // The icon copies the stream's data, so the stream can be disposed once it is built.
            using var stream = Application.GetResourceStream(new Uri("pack://application:,,," + path + "/" + name + ".ico")).Stream;
            return new System.Drawing.Icon(stream);
        }

        public static ResourceDictionary GetResourceDictionary(string name, string path)
        {
            if (!string.IsNullOrEmpty(path))
                path = CSContracts.Util.StringUtil.PrependIfNotStartsWith(path, "/");

            // Setting Source loads the XAML dictionary straight away. For example, name "Colors"
            // with path "Themes" gives ,,,/Themes/Colors.xaml.
            return new ResourceDictionary { Source = new Uri("pack://application:,,," + path + "/" + name + ".xaml") };
        }

        public static T FindResource<T>(string name)
        {
            // Not ideal way to freeze resources however this is the only way to prevent cross-threading exceptions.

            var resource = (T)Application.Current.FindResource(name);

            // A resource that is already frozen, or that can't be frozen, is returned as it is.
            // The cast above throws if the resource isn't a T, and FindResource throws when the
            // key is missing.
            if (resource is Freezable freezable && freezable.CanFreeze)
                freezable.Freeze();

            return resource; 
        }
    }
}
