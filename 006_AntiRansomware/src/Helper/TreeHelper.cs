/*
 * Walks WPF trees: FindVisualChildren collects every descendant of a requested type down to a
 * depth limit, and the two parent finders climb the visual or logical tree to the nearest ancestor
 * of a type.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace AntiRansomware.Helper
{
    public static class TreeHelper
    {
        /// <summary>
        /// Depth counts levels below obj: 1 returns only direct children, 2 adds grandchildren, and
        /// the default is effectively unlimited.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject obj, uint depth = uint.MaxValue)
            where T : DependencyObject
        {
            ICollection<T> results = new List<T>();
            return FindVisualChildren<T>(obj, results, depth);
        }
        
        private static ICollection<T> FindVisualChildren<T>(DependencyObject obj, ICollection<T> matches, uint depth)
            where T : DependencyObject
        {
            depth--;
            int count = VisualTreeHelper.GetChildrenCount(obj);
            // A matching child is added before its own children are searched, so results come in
            // pre-order, and the search also continues through children that do not match.
            for (var i = 0; i < count; i++)
            {
                DependencyObject childObj = VisualTreeHelper.GetChild(obj, i);
                if (childObj is T match)
                    matches.Add(match);
                if (depth > 0)
                {
                    FindVisualChildren<T>(childObj, matches, depth);
                }
            }

            return matches;
        }

        /// <summary>
        /// The search starts at obj's parent, so obj itself is never returned; reaching the root
        /// returns false with parent null, and FindLogicalParent behaves the same way.
        /// </summary>
        public static bool FindVisualParent<T>(DependencyObject obj, out T parent) where T : DependencyObject
        {
            var validParent = VisualTreeHelper.GetParent(obj);

            parent = validParent as T;
            if (validParent == null) return false;
            if (parent != null) return true;

            return FindVisualParent(validParent, out parent);
        }

        public static bool FindLogicalParent<T>(DependencyObject obj, out T parent) where T : DependencyObject
        {
            var validParent = LogicalTreeHelper.GetParent(obj);

            parent = validParent as T;
            if (validParent == null) return false;
            if (parent != null) return true;

            return FindLogicalParent(validParent, out parent);
        }
    }
}
