/*
 * Turns a horizontal ScrollRect into a paged scroller over the children of its content, reusing
 * two MapPageController instances for all pages. Start caches the content position of each page,
 * fills pages 0 and 1, then jumps to the page holding the last completed or last played level. A
 * drag records its start point and counts frames; on release, Update eases the content toward the
 * cached position of the current or neighbouring page. Every assignment to CurrentPage is reported
 * through the serialized PageChanged event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.Panels
{
    using Game.Levels;
    using Game.Services;

    [RequireComponent(typeof(ScrollRect))]
    public sealed class PacksPageScroller : AComponent,
        IBeginDragHandler,
        IDragHandler,
        IEndDragHandler
    {
        [SerializeField]
        [Framework.Types.ReadOnly]
        private ScrollRect m_scrollRect;

        [SerializeField]
        private MapPageController m_firstPage;

        [SerializeField]
        private MapPageController m_secondPage;

        [SerializeField]
        private PageChanged m_onPageChanged;

        /// <summary>
        /// Multiplied by Time.deltaTime to form the Lerp factor used while easing in Update.
        /// </summary>
        [SerializeField]
        private float m_changePageSpeed = 7.5f;

        /// <summary>
        /// Minimum number of frames a drag must last for a page change to stick.
        /// </summary>
        [SerializeField]
        private int m_swipeThreshold = 10;

        /// <summary>
        /// Serves twice: as the snap distance when easing the content and as the minimum
        /// world-space drag length that counts as a swipe.
        /// </summary>
        [SerializeField]
        private float m_pagePositionDeadZone = 5f;

        private RectTransform m_contentArea;
        private List<Vector3> m_pagePositions;
        private int m_currentPage;

        private PackInfoList PackInfoList
        {
            get { return GameServiceProvider.PackInfoList; }
        }

        private ScrollRect ScrollRect
        {
            get {
                if (m_scrollRect == null)
                {
                    m_scrollRect = GetComponent<ScrollRect>();
                }
                return m_scrollRect;
            }
        }

        private MapPageController FirstPage
        {
            get { return m_firstPage; }
        }

        private MapPageController SecondPage
        {
            get { return m_secondPage; }
        }

        private float ChangePageSpeed
        {
            get { return m_changePageSpeed; }
        }

        private int SwipeThreshold
        {
            get { return m_swipeThreshold; }
        }

        private float PagePositionDeadZone
        {
            get { return m_pagePositionDeadZone; }
        }

        private RectTransform PagesContainer
        {
            get
            {
                if (m_contentArea == null)
                {
                    m_contentArea = ScrollRect.content;
                }
                return m_contentArea;
            }
        }

        private int PageCount
        {
            get
            {
                return PagesContainer.childCount;
            }
        }

        private float ContainerSize
        {
            get { return PagesContainer.offsetMax.x; }
        }

        private List<Vector3> PagePositions
        {
            get
            {
                // Sets capacity only; CachePagePositions adds the entries.
                if (m_pagePositions == null) m_pagePositions = new List<Vector3>(PageCount);
                return m_pagePositions;
            }
        }

        private PageChanged OnPageChanged
        {
            get
            {
                if (m_onPageChanged == null) m_onPageChanged = new PageChanged();
                return m_onPageChanged;
            }
        }

        /// <summary>
        /// True when either controller currently shows CurrentPage; Update reassigns one when this
        /// is false.
        /// </summary>
        private bool IsCurrentPageVisible
        {
            get
            {
                if (FirstPage == null && SecondPage == null) return false;

                var firstPageCheck = FirstPage.PageIndex == CurrentPage;
                var secondPageCheck = SecondPage.PageIndex == CurrentPage;

                var result = firstPageCheck || secondPageCheck;

                return result;
            }
        }

        private int CurrentPage
        {
            get { return m_currentPage; }
            set
            {
                // Clamped at 0 from below, and listeners are notified on every assignment, even
                // when the value is unchanged.
                m_currentPage = Mathf.Clamp(value, 0, PageCount);
                OnPageChanged.Invoke(m_currentPage);
            }
        }

        private bool IsChangePage { get; set; }

        private bool IsCountSwipe { get; set; }

        private int SwipeCount { get; set; }

        private Vector2 StartDragPosition { get; set; }

        private Vector3 TargetPagePosition { get; set; }

        private void Start()
        {
            // Must run first, because GoToPage and every drag read from PagePositions.
            CachePagePositions();

            CurrentPage = 0;
            UpdatePage(CurrentPage);
            // Page 1 is odd and goes to SecondPage, so both controllers start filled.
            UpdatePage(CurrentPage + 1);

            var isFocusOnLastCompletedLevel = GameServiceProvider.IsFocusOnLastCompletedLevel;
            var profileServiceProvider = ProfileServiceProvider;
            var levelAssetId = isFocusOnLastCompletedLevel ?
                profileServiceProvider.LastCompletedLevelAssetId : profileServiceProvider.LastPlayedLevelAssetId;
            GoToPage(levelAssetId);
        }

        private void Update()
        {
            // Reassigns a controller to CurrentPage whenever neither one shows it.
            if (!IsCurrentPageVisible)
            {
                UpdatePage(CurrentPage);
            }

            // Counts frames, not distance, while a drag is in progress.
            if (IsCountSwipe) SwipeCount++;

            if (IsChangePage)
            {
                var targetPosition = TargetPagePosition;
                // At speed 7.5 and 60 fps the factor is about 0.125, so each frame closes roughly
                // an eighth of the remaining gap; within the dead zone of 5 the content snaps into
                // place and easing stops.
                var delta = ChangePageSpeed * Time.deltaTime;
                PagesContainer.localPosition = Vector3.Lerp(PagesContainer.localPosition, targetPosition, delta);

                var distance = Vector3.Distance(PagesContainer.localPosition, targetPosition);

                if (distance < PagePositionDeadZone)
                {
                    PagesContainer.localPosition = targetPosition;
                    IsChangePage = false;
                }
            }
        }

        protected override void OnValidate()
        {   
            if (m_scrollRect == null) m_scrollRect = GetComponent<ScrollRect>();
        }


        void IBeginDragHandler.OnBeginDrag(PointerEventData _eventData)
        {
            IsCountSwipe = true;
            // Stops any easing in progress so the drag moves the content directly.
            IsChangePage = false;
            SwipeCount = 0;
            StartDragPosition = _eventData.position;
            // Resyncs CurrentPage from the nearest cached position, since the content may be
            // resting between pages.
            CurrentPage = GetCurrentPageIndex();
        }

        void IDragHandler.OnDrag(PointerEventData _eventData)
        {
            var currentPage = CurrentPage;
            var nextPage = GetNextPageIndex(StartDragPosition, _eventData.position);

            if (currentPage != nextPage)
            {
                // Fills the neighbour being dragged toward so it is visible before release.
                UpdatePage(nextPage);
            }
        }

        void IEndDragHandler.OnEndDrag(PointerEventData _eventData)
        {
            IsCountSwipe = false;
            IsChangePage = true;

            var currentPage = CurrentPage;
            var nextPage = GetNextPageIndex(StartDragPosition, _eventData.position);

            // No swipe detected, so ease back to the current page.
            if (currentPage == nextPage)
            {
                var position = PagePositions[currentPage];
                TargetPagePosition = position;
            }
            else
            {
                // The page changes only if the drag lasted at least SwipeThreshold frames and the
                // neighbour exists; a 6-frame flick with a threshold of 10 returns to the current
                // page.
                var isPageChanged = SwipeCount >= SwipeThreshold && !IsPageOutOfRange(nextPage);

                nextPage = isPageChanged ? nextPage : currentPage;

                var position = PagePositions[nextPage];
                CurrentPage = nextPage;
                TargetPagePosition = position;
            }
        }

        #region Cache

        private void CachePagePositions()
        {
            var pageCount = PageCount;

            for (var index = 0; index < pageCount; ++index)
            {
                // With 3 pages the normalized positions are 0, 0.5 and 1; the ScrollRect moves the
                // content for each, and its local position is recorded.
                ScrollRect.horizontalNormalizedPosition = (float)index / (pageCount - 1);

                PagePositions.Add(PagesContainer.localPosition);
            }

            // Leaves the view on page 0.
            ScrollRect.horizontalNormalizedPosition = 0;
        }

        #endregion

        #region Page control

        private void UpdatePage(int _pageIndex)
        {
            if (IsPageOutOfRange(_pageIndex))
            {
                return;
            }

            // Even pages use FirstPage and odd pages SecondPage, so adjacent pages never share a
            // controller.
            var isOdd = _pageIndex % 2 > 0;

            var pageController = isOdd ? SecondPage : FirstPage;
            if (pageController == null) return;

            pageController.PageIndex = _pageIndex;

            if (PagesContainer == null) return;

            var parent = PagesContainer.GetChild(_pageIndex) as RectTransform;
            // Re-parents the controller under that page's container child.
            pageController.RectTransform.SetParent(parent);
        }

        private bool IsPageOutOfRange(int _pageIndex)
        {
            return _pageIndex < 0 || _pageIndex >= PageCount;
        }

        /// <summary>
        /// Returns the index of the cached position nearest the content; on a tie the lower index
        /// wins, because only a strictly shorter distance replaces it.
        /// </summary>
        private int GetCurrentPageIndex()
        {
            var currentPageIndex = 0;
            var currentPosition = PagesContainer.localPosition;
            var pagePositions = PagePositions;
            var count = pagePositions.Count;
            var shortestDistance = Mathf.Infinity;

            for (var index = 0; index < count; ++index)
            {
                var pagePosition = pagePositions[index];

                var distance = Vector3.Distance(currentPosition, pagePosition);
                if (distance < shortestDistance)
                {
                    shortestDistance = distance;
                    currentPageIndex = index;
                }
            }

            return currentPageIndex;
        }

        private int GetNextPageIndex(Vector2 _position0, Vector2 _position1)
        {
            // Screen points go through the main camera, so the drag length is measured in world
            // units.
            var camera = Camera.main;
            var screenToWorldPoint0 = camera.ScreenToWorldPoint(_position0);
            var screenToWorldPoint1 = camera.ScreenToWorldPoint(_position1);

            var difference = screenToWorldPoint1 - screenToWorldPoint0;
            var distance = difference.magnitude;

            var deadZone = PagePositionDeadZone;

            if (deadZone < distance)
            {
                var currentPage = CurrentPage;
                // Dragging right (positive x) means the previous page and dragging left means the
                // next, so on page 2 a rightward drag gives 1; range checks are done by UpdatePage
                // and OnEndDrag.
                var direction = difference.x > 0 ? -1 : 1;
                var result = currentPage + direction;

                return result;
            }

            return CurrentPage;
        }

        private int GetPageWithLevel(string _levelAssetId)
        {
            if (!string.IsNullOrEmpty(_levelAssetId))
            {
                var levelInfo = PackInfoList.GetLevelInfo(_levelAssetId);

                if (levelInfo != null)
                {
                    var levelNumber = PackInfoList.GetLevelNumber(levelInfo.LevelId);
                    var levelCountOnPage = FirstPage.LevelButtonCount;

                    // Level numbers are treated as counting from 1: with 10 buttons per page,
                    // levels 1 to 10 give page 0 and 11 gives page 1, because an exact multiple is
                    // moved back one page. Level 0 would give -1, which GoToPage rejects.
                    var result = levelNumber / levelCountOnPage;
                    var isEqual = levelNumber % levelCountOnPage == 0;
                    if (isEqual) result--;

                    return result;
                }
            }

            // An empty id or an unknown level falls back to page 0.
            return 0;
        }

        private void GoToPage(string _levelAssetId)
        {
            var pageIndex = GetPageWithLevel(_levelAssetId);

            if (IsPageOutOfRange(pageIndex))
            {
                return;
            }

            // The page is filled before CurrentPage raises its event, and the content jumps there
            // without easing.
            UpdatePage(pageIndex);
            CurrentPage = pageIndex;

            if(PagesContainer){
                PagesContainer.localPosition = PagePositions[pageIndex];
            }
        }

        #endregion

        #region PageChanged

        /// <summary>
        /// Concrete serializable subclass, so the int event can be serialized and wired in the
        /// inspector.
        /// </summary>
        [System.Serializable]
        private class PageChanged : UnityEvent<int> { }

        #endregion
    }
}
