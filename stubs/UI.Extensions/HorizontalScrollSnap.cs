// Stands in for the UI Extensions HorizontalScrollSnap: a row of pages (its children) that snaps to
// one page at a time. Nothing is swiped here: NextScreen and PreviousScreen turn the page, lay the
// row out again and raise OnSelectionPageChangedEvent with the new page.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    [Serializable]
    public class SelectionPageChangedEvent : UnityEvent<int>
    {
    }

    public class HorizontalScrollSnap : MonoBehaviour
    {
        public int CurrentPage;

        [SerializeField]
        private SelectionPageChangedEvent m_OnSelectionPageChangedEvent = new SelectionPageChangedEvent();

        public SelectionPageChangedEvent OnSelectionPageChangedEvent
        {
            get { return m_OnSelectionPageChangedEvent; }
        }

        /// <summary>Pages side by side, a screen width apart, with the current one in the middle.</summary>
        public void UpdateLayout()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).localPosition = new Vector3((i - CurrentPage) * Screen.width, 0, 0);
            }
        }

        public void NextScreen()
        {
            if (CurrentPage < transform.childCount - 1)
            {
                ChangePage(CurrentPage + 1);
            }
        }

        public void PreviousScreen()
        {
            if (CurrentPage > 0)
            {
                ChangePage(CurrentPage - 1);
            }
        }

        private void ChangePage(int page)
        {
            CurrentPage = page;
            UpdateLayout();
            m_OnSelectionPageChangedEvent.Invoke(CurrentPage);
        }
    }
}
