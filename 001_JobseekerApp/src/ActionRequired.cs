/*
 * Two callback signatures with no parameters: one returns nothing, the other returns an awaitable
 * Task.
 */
using System.Threading.Tasks;

namespace JobseekerApp
{
    public delegate void ActionRequired();
    public delegate Task ActionRequiredAsync();
}
