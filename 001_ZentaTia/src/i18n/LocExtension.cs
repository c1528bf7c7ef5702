/*
 * A XAML markup extension that turns a string key into a one-way binding on
 * TranslationSource.Instance. ProvideValue looks for a ResourceManager set through
 * Translation.ResourceManagerProperty on the target, then the XAML root, then the target's
 * templated parent. The first manager found is registered with TranslationSource, and its BaseName
 * prefixes the key in the indexer path.
 */
using System.Resources;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xaml;

namespace ZentaTia.i18n
{
    public class LocExtension : MarkupExtension
    {
        public string StringName { get; }

        public LocExtension(string stringName)
        {
            StringName = stringName;
        }

        private ResourceManager GetResourceManager(object control)
        {
            if (control is DependencyObject d)
            {
                // ReadLocalValue sees only a value set directly on this object, not an inherited
                // or styled one, which is why the root and templated parent are tried separately.
                var localValue = d.ReadLocalValue(Translation.ResourceManagerProperty);
                if (localValue != DependencyProperty.UnsetValue)
                {
                    var resourceManager = localValue as ResourceManager;
                    if (resourceManager!=null)
                    {
                        TranslationSource.Instance.AddResourceManager(resourceManager);
                        return resourceManager;
                    }
                }
            }
            return null;
        }
        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            var target = (serviceProvider as IProvideValueTarget)?.TargetObject;
            // A target whose runtime type is named SharedDp is returned as is, with no binding
            // built.
            if (target?.GetType().Name == "SharedDp")
            {
                return target!;
            }
            var baseName = GetResourceManager(target)?.BaseName ?? string.Empty;
            if (string.IsNullOrEmpty(baseName))
            {
                object rootObject = (serviceProvider as IRootObjectProvider)?.RootObject;
                baseName = GetResourceManager(rootObject)?.BaseName ?? string.Empty;
            }
            if (string.IsNullOrEmpty(baseName))
            {
                if (target is FrameworkElement fe)
                {
                    baseName = GetResourceManager(fe.TemplatedParent)?.BaseName ?? string.Empty;
                }
            }

            Binding binding = new Binding();
            binding.Mode = BindingMode.OneWay;

            // With baseName "App.Strings" and StringName "Title" the path is
            // "[App.Strings.Title]"; if no manager was found it becomes "[.Title]", and
            // FallbackValue then shows the key itself.
            binding.Path = new PropertyPath($"[{baseName}.{StringName}]");
            binding.Source = TranslationSource.Instance;
            binding.FallbackValue = StringName;

            return binding.ProvideValue(serviceProvider);
        }
    }
}
