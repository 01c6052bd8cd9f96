// Stand-in for the Blend SDK's drag behavior, which no package registry serves: an empty base class.
namespace Microsoft.Expression.Interactivity.Layout
{
    public class MouseDragElementBehavior
    {
    }
}
