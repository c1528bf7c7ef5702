/*
 * Registers an attached ResourceManager property that XAML can set on any element, with the usual
 * static Get and Set accessors; no metadata is given, so unset elements return null.
 */
using System.Resources;
using System.Windows;

namespace ZentaTia.i18n
{
    public class Translation:  DependencyObject
    {
        public static readonly DependencyProperty ResourceManagerProperty =
            DependencyProperty.RegisterAttached("ResourceManager", typeof(ResourceManager), typeof(Translation));

        public static ResourceManager GetResourceManager(DependencyObject dependencyObject)
        {
            return (ResourceManager)dependencyObject.GetValue(ResourceManagerProperty);
        }

        public static void SetResourceManager(DependencyObject dependencyObject, ResourceManager value)
        {
            dependencyObject.SetValue(ResourceManagerProperty, value);
        }
    }
}
