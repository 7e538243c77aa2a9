/*
 * Declares a page contract: a bool loop query and ShowPage taking an index.
 */
namespace UnityEngine.UI
{
    public interface IPage
    {
        bool PageIsLoop();
        void ShowPage(int index);
    }
}
