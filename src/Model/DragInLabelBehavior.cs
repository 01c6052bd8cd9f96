/*
 * Adds a public element field to the mouse drag behavior.
 */
using Microsoft.Expression.Interactivity.Layout;
using System.Windows;

namespace RenviNia.Model
{
    public class DragInLabelBehavior : MouseDragElementBehavior
    {
        public UIElement DragElement;
    }
}
