using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ZentaTia.Control
{
    /// <summary>
    /// Keeps a panel filled with a requested number of shapes, reusing those already made.
    /// </summary>
    public class UIElementsRecycler<T> : IEnumerable<T> where T : Shape
    {
        private readonly Panel _panel;

        public UIElementsRecycler(Panel panel)
        {
            _panel = panel;
        }

        public List<T> GeneratedElements { get; } = new List<T>();

        /// <summary>
        /// Leaves exactly count elements of the given type in the panel.
        /// </summary>
        public void GenerateElementsOfType(int count, Type type)
        {
            for (int i = GeneratedElements.Count - 1; i >= 0; i--)
            {
                if (i >= count || GeneratedElements[i].GetType() != type)
                {
                    _panel.Children.Remove(GeneratedElements[i]);
                    GeneratedElements.RemoveAt(i);
                }
            }
            while (GeneratedElements.Count < count)
            {
                var element = (T)Activator.CreateInstance(type);
                GeneratedElements.Add(element);
                _panel.Children.Add(element);
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return GeneratedElements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
