/*
 * Code-behind for a resource dictionary of list-view markup. Window_DragEnter is the only handler
 * with logic: it decides the drag cursor for dropped data. The button click handlers and
 * DragOverSelected have empty bodies.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;


namespace SydaRix
{
    public partial class ListViewXaml : ResourceDictionary
    {
        public ListViewXaml()
        {
        }



        #region "MyHandlers"


        #region "WindowDX"

        /// <summary>
        /// Offers the Scroll effect only when the drag carries a file-drop list, otherwise None;
        /// marking the event handled stops further routed handlers from overriding the effect.
        /// </summary>
        private void Window_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Scroll;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;

        }

        private void DragOverSelected(ListViewItem lviItem)
        {

        }



        #endregion

        private void btnToContact_Click(object sender, EventArgs e)
        {

        }

        private void btnAddChat_Click(object sender, EventArgs e)
        {

        }

        private void btnDelete_Click(object sender, EventArgs e)
        {

        }

        #endregion




    }
}
