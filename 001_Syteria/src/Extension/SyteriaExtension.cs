/*
 * Walks a WPF visual tree and forces the bindings on input controls to push their values to the
 * source, collecting the validation errors that result. EnumerateVisualDescendents builds on
 * EnumerateVisualChildren and yields the root first, then each subtree depth first. Both Update
 * methods filter that walk through CheckInputFormControl. UpdateBindingSources returns every error
 * in the order found, while UpdateControlBindingSources keeps one error per control.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Syteria.Skin.Windows.Controls;
using System.Windows.Media;

namespace Syteria.Extension
{
    public static class SyteriaExtension
    {
        public static IEnumerable<DependencyObject> EnumerateVisualChildren(this DependencyObject dependencyObject)
        {
            // The child count is read on every pass, and children are yielded lazily as they are
            // requested.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
            {
                yield return VisualTreeHelper.GetChild(dependencyObject, i);
            }
        }

        /// <summary>
        /// The root itself is included, so calling this on a single TextBox checks that control.
        /// For a root with children A (which holds A1) and B, the order is root, A, A1, B.
        /// </summary>
        public static IEnumerable<DependencyObject> EnumerateVisualDescendents(this DependencyObject dependencyObject)
        {
            yield return dependencyObject;

            foreach (var child in dependencyObject.EnumerateVisualChildren())
            {
                foreach (var descendent in child.EnumerateVisualDescendents())
                {
                    yield return descendent;
                }
            }
        }

        public static List<ValidationError> UpdateBindingSources(this DependencyObject dependencyObject)
        {
            var recursiveDependencyObject = new List<ValidationError>();
            foreach (DependencyObject child in dependencyObject.EnumerateVisualDescendents())
            {
                if (CheckInputFormControl(child))
                {
                    // Only properties holding a local value are visited. A Binding set on the
                    // element is stored as such a local value.
                    System.Windows.LocalValueEnumerator localValues = child.GetLocalValueEnumerator();
                    //遍历child的DependencyProperty
                    while (localValues.MoveNext())
                    {
                        //获取child的绑定信息
                        BindingExpressionBase bindingExpr = BindingOperations.GetBindingExpressionBase(child, localValues.Current.Property);
                        //获取到绑定
                        if (bindingExpr != null)
                        {
                            //触发绑定源上的INotifyPropertyChanged.PropertyChanged  
                            bindingExpr.UpdateSource();
                            // A control with two failing bindings adds two entries here.
                            if (bindingExpr.HasError)
                            {
                                recursiveDependencyObject.Add(bindingExpr.ValidationError);
                            }
                        }
                    }
                }
            }
            return recursiveDependencyObject;
        }


        public static Dictionary<DependencyObject, ValidationError> UpdateControlBindingSources(this DependencyObject dependencyObject)
        {
            var recursiveDependencyObject = new Dictionary<DependencyObject, ValidationError>();
            foreach (DependencyObject child in dependencyObject.EnumerateVisualDescendents())
            {
                if (CheckInputFormControl(child))
                {
                    System.Windows.LocalValueEnumerator localValues = child.GetLocalValueEnumerator();
                    //遍历child的DependencyProperty
                    while (localValues.MoveNext())
                    {
                        //获取child的绑定信息
                        BindingExpressionBase bindingExpr = BindingOperations.GetBindingExpressionBase(child, localValues.Current.Property);
                        //获取到绑定
                        if (bindingExpr != null)
                        {
                            //触发绑定源上的INotifyPropertyChanged.PropertyChanged  
                            bindingExpr.UpdateSource();
                            // Only the first failing binding per control is kept. Without the
                            // ContainsKey check, Dictionary.Add would throw on a second error for
                            // the same control.
                            if (bindingExpr.HasError && !recursiveDependencyObject.ContainsKey(child))
                            {
                                recursiveDependencyObject.Add(child, bindingExpr.ValidationError);
                            }
                        }
                    }
                }
            }
            return recursiveDependencyObject;
        }

        /// <summary>
        /// The is tests also match subclasses of these controls. Other bound elements are skipped
        /// entirely.
        /// </summary>
        public static bool CheckInputFormControl(DependencyObject element)
        {
            return element is TextBox || element is ComboBox || element is SyteriaComboBox||element is SyteriaCheckLazyComboBox || element is CheckBox || element is RadioButton
                || element is DatePicker || element is SyteriaDateTimePicker || element is SyteriaDateTimePicker;
        }
    }
}
