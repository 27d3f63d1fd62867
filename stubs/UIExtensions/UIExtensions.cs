// Stand-in for Unity UI Extensions (namespace UnityEngine.UI.Extensions): NicerOutline (outline settings), UICircle
// (a circle graphic) and HorizontalScrollSnap (pages = the children of its content; the page shown and a page event).
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class NicerOutline : MonoBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance = new Vector2(1f, -1f);
    }

    public class UICircle : MaskableGraphic { }

    public class HorizontalScrollSnap : MonoBehaviour
    {
        [System.Serializable] public class SelectionPageChangedEvent : UnityEvent<int> { }

        public Transform content;
        public int StartingScreen;
        public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();
        int currentPage;

        public int CurrentPage { get { return currentPage; } }

        void Start() { GoToScreen(StartingScreen); }

        public void GoToScreen(int screenIndex)
        {
            if (content == null || screenIndex < 0 || screenIndex >= content.childCount) return;
            currentPage = screenIndex;
            OnSelectionPageChangedEvent.Invoke(currentPage);
        }
    }
}
