/*
 * GetMouserOverItem returns null for any ItemsControl passed to it.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace SydaRix
{
    public class ItemControlHelper
    {
        public static Object GetMouserOverItem(ItemsControl itemsControl)
        {
            
            return null;
        }
    }
}
