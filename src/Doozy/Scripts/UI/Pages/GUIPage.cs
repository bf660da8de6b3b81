/*
 * Tracks one static current page shared by every GUIPage. Showing a page hides the previous one
 * and records the new one, and hiding the current page clears the record; each change raises
 * OnPageChangeEvent.
 */
using System;
using UnityEngine;

public class GUIPage : GUIPopup
{
    private static GUIPage m_currentPage;

    public static event Action OnPageChangeEvent;

    public static GUIPage CurrentPage
    {
        get { return m_currentPage; }
        protected set
        {
            m_currentPage = value;
            if (OnPageChangeEvent != null) OnPageChangeEvent();
        }
    }

    protected override void ShowInternal(Action onHide = null)
    {
        if (CurrentPage == this) return;

        // Hiding the previous page first sets CurrentPage to null, so the event fires twice: once
        // for null, then once for this page.
        if (CurrentPage != null)
            CurrentPage.HideGUIPopup();

        CurrentPage = this;

        base.ShowInternal(onHide);
    }

    protected void ShowInternalWithOption(Action onHide, bool closePreviousMenu = true)
    {
        if (CurrentPage == this) return;

        if (CurrentPage != null && closePreviousMenu)
        {
            // The base show runs only after the previous page finishes hiding, but CurrentPage is
            // already updated below, before that callback.
            CurrentPage.HideGUIPopup(() => base.ShowInternal(onHide));
        }
        else
        {
            base.ShowInternal(onHide);
        }

        CurrentPage = this;
    }

    public override void HideGUIPopup(Action onHideCompleteCallback = null)
    {
        // Only the current page clears the record, so hiding any other page leaves CurrentPage
        // unchanged.
        if (CurrentPage == this)
            CurrentPage = null;

        base.HideGUIPopup(onHideCompleteCallback);
    }
}
