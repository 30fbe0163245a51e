/*
 * Shows a list of game data as tiles on a grid, taking tile objects from a pool and recycling them
 * while the content scrolls, so there can be fewer tiles than data entries. Populate resets scroll
 * and selection, returns the old tiles, pads the data to the grid and creates tiles; OnPopulated
 * then sizes the content, and the enter transition plays. OnContentScrolling turns scroll distance
 * into a data offset in whole rows, and OnTilesScrolled moves one row of tiles from one end of the
 * list to the other and rebinds it. Transitions start the panel, the tiles and the info block
 * together, and return the tiles to the pool on exit.
 */
using System;
using System.Collections.Generic;
using LanbeTia.Unity.Json;
using UnityEngine;
using UnityEngine.UI;

namespace LanbeTia.Unity.Mmaf {
    public abstract class TilePanel<T> : HudPanel where T : MonoBehaviour, ITile {
        private const float TileDuration = .35f;

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check; tile clicks are
        /// forwarded here as T.
        /// </summary>
        public event Action<T> Selected = delegate { };

        protected RectTransform m_ContentInfo;
        protected RectTransform m_Content;

        private AnimationPlayer m_InfoAnimation;
        private CanvasGroup m_InfoCanvas;
        private ScrollArea m_ScrollArea;
        private Pool m_TilePool;
        private ObjectLayout m_Layout;
        private LayoutGrid m_Grid;
        /// <summary>
        /// Data in grid order, padded with nulls by CreateTiles up to the grid's position count;
        /// null entries become empty tiles.
        /// </summary>
        private List<IGameData> m_Data;
        /// <summary>
        /// Tiles in on-screen order; this list is shorter than the grid when the pool yields no
        /// object for some slots, and scrolling then rebinds the tiles it has.
        /// </summary>
        private List<T> m_Tiles;

        /// <summary>
        /// Highlight and selection are kept by id, so they can be reapplied to whichever tiles show
        /// those ids after recycling.
        /// </summary>
        private List<string> m_HighlightedIds;
        private string m_SelectedId;

        /// <summary>
        /// Number of tiles per row across the scroll axis, set in OnPopulated; the scroll offset
        /// moves in steps of this.
        /// </summary>
        private int m_ScrollIncrement;
        /// <summary>
        /// Index in m_Data bound to the first tile; ResetScroll sets it to zero, and scrolling
        /// keeps it between zero and the data count minus the tile count.
        /// </summary>
        private int m_ScrollOffset;
        /// <summary>
        /// Padded cell length along the scroll axis, used to turn scroll distance into rows.
        /// </summary>
        private float m_TileSize;
        private bool m_AutoScroll;

        public string SelectedId {
            get {
                return m_SelectedId;
            }
        }

        public List<IGameData> GameData {
            get {
                return m_Data.Clone();
            }
        }

        public List<T> Tiles {
            get {
                return m_Tiles.Clone();
            }
        }

        protected Vector2 MaxSize {
            get {
                return m_Grid.MaxSize;
            }
        }

        protected override void Awake() {
            base.Awake();

            m_Data = new List<IGameData>();
            m_Tiles = new List<T>();

            m_Content = m_Transform.FindRect("Content");
            m_ContentInfo = m_Transform.FindRect("ContentInfo");
            m_InfoAnimation = m_ContentInfo.GetSafeComponent<AnimationPlayer>();
            m_InfoCanvas = m_ContentInfo.GetSafeComponent<CanvasGroup>();
            m_ScrollArea = GetComponentInChildren<ScrollArea>();
            m_TilePool = GetComponentInChildren<Pool>();

            // Falls back to the scroll area's content rect when the lookup yields null; the layout
            // is then read from whichever rect is used.
            m_Content = m_Content ?? m_ScrollArea.Content;
            m_Layout = m_Content.GetComponent<ObjectLayout>();

            m_HighlightedIds = new List<string>();
            m_SelectedId = null;

            // The info block starts fully transparent until a transition brings it in.
            if(m_InfoCanvas != null) {
                m_InfoCanvas.alpha = 0f;
            }
        }

        /// <summary>
        /// Order matters: DestroyTiles returns tiles to the pool by the type of their old data and
        /// also clears m_Data, so it must run before the new list is stored, and CreateTiles must
        /// build the new grid before OnPopulated reads it.
        /// </summary>
        public void Populate<TData>(List<TData> data, TransitionDirection direction, Action callback) where TData : IGameData {
            // Stop tweens relating to the pooled objects
            // of the previous data set
            StopAllCoroutines();

            // Reset the scroll view before populating
            // so that snapping occurs when first entering
            ResetScroll(m_Data.Count == 0);

            // Clear selection / highlight states
            m_HighlightedIds = new List<string>();
            m_SelectedId = null;

            // Return tiles and clear cached references
            DestroyTiles();

            // Store the new data set
            m_Data = data.To<IGameData>();

            // Layout and create the tiles
            CreateTiles();

            // Invoke callback for subclasses
            // and then show the populated tiles
            OnPopulated();
            // The callback runs after the enter transition, and after the scroll back to the first
            // entry when auto scroll is on.
            ShowPopulatedTiles(direction, callback);
        }

        /// <summary>
        /// With direction None, the panel, the completion step and the info block each report to a
        /// three-count Task built with callback; no tile transitions run, and on Exit
        /// OnTransitionComplete returns the tiles to the pool.
        /// </summary>
        public override void Transition(TransitionType type, TransitionDirection direction, Action callback) {
            // toggle on interactions
            if(direction == TransitionDirection.None) {
                Task task = new Task(3, callback);

                base.Transition(type, direction, task.Increment);
                OnTransitionComplete(type, direction, task.Increment);
                TransitionContentInfo(type, direction, task.Increment);
            }
            // transition if we are leaving
            else if(type == TransitionType.Exit) {
                TransitionInternal(type, direction, callback);
            }
            // don't transition - we'll get cleared up in the pop
            else {
                callback.AttemptInvoke();
            }
        }

        /// <summary>
        /// Resets the scroll area and the row offset together, so the bound tiles and the scroll
        /// position stay in step; with no scroll area neither changes.
        /// </summary>
        public void ResetScroll(bool force) {
            if(m_ScrollArea != null) {
                m_ScrollArea.ResetScroll(force);
                m_ScrollOffset = 0;
            }
        }

        public T Find(string id) {
            return m_Tiles.FindById(id);
        }

        public void ToggleAutoScrolling(bool state) {
            m_AutoScroll = state;
        }

        public void SetHighlighted<TData>(List<TData> data) where TData : IGameData {
            SetHighlighted(data.Extract(d => d.Id));
        }

        public void SetHighlighted(string id) {
            SetHighlighted(new List<string> { id });
        }

        /// <summary>
        /// Replaces any previous highlights rather than adding to them, then re-toggles every tile.
        /// </summary>
        public void SetHighlighted(List<string> ids) {
            m_HighlightedIds = ids;
            UpdateHighlightedTiles();
        }

        public void RemoveHighlights() {
            m_HighlightedIds = new List<string>();
            UpdateHighlightedTiles();
        }

        public void SetSelected(IGameData data) {
            SetSelected(data.GetIdOrDefault());
        }

        public void SetSelected(string id) {
            m_SelectedId = id;
            UpdateSelectedTile();
        }

        /// <summary>
        /// Selection is cleared by storing a null id.
        /// </summary>
        public void DeselectTile() {
            SetSelected((string)null);
        }

        /// <summary>
        /// Refreshes each tile, then reapplies highlight and selection from the stored ids.
        /// </summary>
        public void RefreshDisplayedTiles() {
            m_Tiles.ForEach(t => t.Refresh());
            UpdateHighlightedTiles();
            UpdateSelectedTile();
        }

        public void ScrollTo(string id, Action callback) {
            ScrollTo(id, false, callback);
        }

        /// <summary>
        /// Jumps without animation and takes no callback; ScrollTo above animates and passes its
        /// callback on.
        /// </summary>
        public void SnapTo(string id) {
            ScrollTo(id, true);
        }

        /// <summary>
        /// Example: tile size 100, three tiles per row and a scroll of 250 give rowOffset 2 and
        /// desiredOffset 6; with 30 data entries and 15 tiles the limit is 15, so the offset moves
        /// from 0 to 3 to 6, calling OnTilesScrolled(true) twice.
        /// </summary>
        public void OnContentScrolling(ScrollData scroll) {
            // Nothing to recycle before tiles exist.
            if(m_Tiles.Count == 0) {
                return;
            }

            int currentOffset = m_ScrollOffset;

            // determine desired increment
            int rowOffset = (int)(scroll.AbsoluteScroll / m_TileSize).Max(0f);
            int desiredOffset = rowOffset * m_ScrollIncrement;

            // determine maximum scroll range
            int maxOffset = m_Data.Count - m_Tiles.Count;

            // update the scroll offset to be correct
            int nextOffset = desiredOffset.Clamp(0, maxOffset);

            // shuffle until we are at our current offset
            if(nextOffset != currentOffset) {
                int rowDelta = nextOffset - currentOffset;
                int direction = rowDelta.Sign();

                // Steps one row at a time, so each OnTilesScrolled call moves exactly one row of
                // tiles.
                while(m_ScrollOffset != nextOffset) {
                    m_ScrollOffset += m_ScrollIncrement * direction;
                    OnTilesScrolled(rowDelta > 0);
                }
            }
        }

        /// <summary>
        /// Example: seven items on a grid with nine positions get two null entries that become
        /// empty tiles; the pool is asked for an object by data type, with null for padding.
        /// </summary>
        private void CreateTiles() {
            m_Grid = m_Layout.GetLayout(m_Data.Count);
            m_Tiles = new List<T>();

            while(m_Data.Count < m_Grid.Positions.Count) {
                m_Data.Add(null);
            }

            for(int i = 0; i < m_Grid.Positions.Count; i++) {
                Type tileType = null;

                if(m_Data[i] != null) {
                    tileType = m_Data[i].GetType();
                }

                GameObject prefab = m_TilePool.GetNext(tileType);
                Rect dims = m_Grid.Positions[i];

                CreateTile(prefab, m_Data[i], dims, i);
            }
        }

        /// <summary>
        /// Slots where the pool yields no object are skipped, which leaves m_Tiles shorter than the
        /// grid.
        /// </summary>
        private void CreateTile(GameObject go, IGameData data, Rect pos, int index) {
            if(go != null) {
                T tile = go.GetComponent<T>();

                InitialiseTile(tile, data, pos, index);
                m_Tiles.Add(tile);
            }
        }

        /// <summary>
        /// Used both for first creation and for rebinding recycled tiles: data entries get the
        /// selection hook and are bound, null entries are shown empty, and in both cases the tile
        /// is placed under the content at its grid rect.
        /// </summary>
        protected virtual void InitialiseTile(T tile, IGameData data, Rect pos, int index) {
            if(data != null) {
                tile.SetSelectedHandler(OnTileSelected);
                tile.Initialise(data, index);
            }
            else {
                tile.ToggleEmpty(true);
            }

            tile.SetParent(m_Content, pos);
        }

        protected List<T> GetPooledTiles() {
            return m_TilePool.GetAll().Extract(o => o.GetComponent<T>());
        }

        // recycle tiles on the fly while scrolling
        protected virtual void OnTilesScrolled(bool down) {
            // find transforms we need to move
            int baseOffset = m_ScrollOffset;
            // Runs after m_ScrollOffset has already moved one row. Scrolling up, the last row of
            // tiles moves to the front and is bound from the new offset; scrolling down, the swap
            // moves the first row to the end. Example: 15 tiles, three per row, offset 0 to 3:
            // tiles 0 to 2 are removed, inserted at index 12 (the end of the 12 left), and bound
            // to data 15, 16 and 17.
            int shuffleStart = m_Tiles.Count - m_ScrollIncrement;
            int shuffleEnd = 0;

            if(down) {
                baseOffset = m_ScrollOffset - m_ScrollIncrement + m_Tiles.Count;
                Utilities.Swap(ref shuffleStart, ref shuffleEnd);
            }

            // fetch the tiles that we are about to move
            List<T> shuffle = m_Tiles.GetRange(shuffleStart, m_ScrollIncrement);

            // insert or move to front when scrolling up
            shuffle.ForEach(t => t.Root.SetSibling(!down));

            // reorder the tiles
            shuffle.ForEach(t => m_Tiles.Remove(t));
            m_Tiles.InsertRange(shuffleEnd, shuffle);

            // update the tile's layout and data when on screen
            for(int i = 0; i < shuffle.Count; i++) {
                int index = i + baseOffset;
                Rect dims = m_Grid.Positions[index];

                InitialiseTile(shuffle[i], m_Data[index], dims, index);
            }

            // Recycled tiles now show other ids, so highlight and selection are reapplied.
            UpdateHighlightedTiles();
            UpdateSelectedTile();
        }

        protected virtual void OnPopulated() {
            if(m_ScrollArea != null) {
                // The cross axis is found by negating the scroll direction's integer value.
                ScrollDirection reverseDirection = (ScrollDirection)((int)m_ScrollArea.ScrollDirection * -1);

                m_TileSize = m_Layout.PaddedCell.GetSize(m_ScrollArea.ScrollDirection);
                // Tiles per row: the grid's size along the cross axis, for example three columns
                // in a vertical list.
                m_ScrollIncrement = (int)m_Grid.GridSize.GetSize(reverseDirection);

                // Content is sized to the full grid, so the scroll range covers all data and not
                // only the created tiles.
                m_Content.sizeDelta = MaxSize;
                OnContentResized();

                var scroll = m_ScrollArea.ScrollData;

                // When the scroll was kept rather than reset to zero, it is replayed so the tiles
                // are rebound to the rows in view.
                if(scroll.AbsoluteScroll != 0) {
                    OnContentScrolling(scroll);
                }
            }
        }

        protected void OnContentResized() {
            if(m_ScrollArea != null) {
                m_ScrollArea.OnContentResized();
            }
        }

        private void UpdateHighlightedTiles() {
            foreach(var tile in m_Tiles) {
                bool isHighlighted = m_HighlightedIds.Contains(tile.Id);
                tile.ToggleHighlighted(isHighlighted);
            }
        }

        private void UpdateSelectedTile() {
            foreach(var tile in m_Tiles) {
                bool isSelected = m_SelectedId == tile.Id;
                tile.ToggleSelected(isSelected);
            }
        }

        /// <summary>
        /// Returns every tile to the pool under its data's type, or under null for empty tiles,
        /// matching the key CreateTiles used to fetch it; then empties both the tiles and the data.
        /// </summary>
        public void DestroyTiles() {
            m_Tiles.ForEach(obj => {
                Type tileType = null;

                if (obj.Data != null) {
                    tileType = obj.Data.GetType();
                }

                m_TilePool.Return(obj.gameObject, tileType);
            });

            m_Data = new List<IGameData>();
            m_Tiles = new List<T>();
        }

        private void ScrollTo(string id, bool instant, Action callback = null) {
            int index = m_Data.FindIndex(d => d.GetIdOrDefault() == id);

            if(index >= 0) {
                float diff = 0f;
                Rect pos = m_Grid.Positions[index];

                // Centres the slot in the panel: the slot's start minus half the space left around
                // it. Example: x 600 and width 200 in a 1000-wide panel give 600 minus 400, which
                // is 200.
                if(m_ScrollArea.ScrollDirection == ScrollDirection.Horizontal) {
                    diff = pos.x - (m_Transform.rect.width - pos.width) * .5f;
                }
                else {
                    // The vertical case uses -pos.y, so the same centring formula applies.
                    diff = -pos.y - (m_Transform.rect.height - pos.height) * .5f;
                }

                m_ScrollArea.ScrollTo(diff, instant, callback);
            }
            else {
                // An id that isn't found still completes the callback, without scrolling.
                callback.AttemptInvoke();
            }
        }

        private void ShowPopulatedTiles(TransitionDirection direction, Action callback) {
            if(m_AutoScroll) {
                // Auto scroll starts at the last item, then after the enter transition and a half
                // second pause scrolls back to the first. A padded list ends with empty slots,
                // whose null id lands on the first of them, in the last item's line.
                SnapTo(m_Data.Last().GetIdOrDefault());
            }

            TransitionInternal(TransitionType.Enter, direction, () => {
                if(m_AutoScroll) {
                    // After the half-second pause, the callback is handed on to the scroll back to
                    // the first entry.
                    this.WaitFor(.5f, () => ScrollTo(m_Data[0].GetIdOrDefault(), callback));
                }
                else {
                    callback.AttemptInvoke();
                }
            });
        }

        /// <summary>
        /// Starts the panel, its tiles and its info block together, each reporting to a three-count
        /// Task whose completion runs OnTransitionComplete; on Exit that returns the tiles to the
        /// pool before callback.
        /// </summary>
        protected override void TransitionInternal(TransitionType type, TransitionDirection direction, Action callback) {
            Task task = new Task(3, () => OnTransitionComplete(type, direction, callback));

            base.TransitionInternal(type, direction, task.Increment);
            TransitionTiles(type, direction, task.Increment);
            TransitionContentInfo(type, direction, task.Increment);
        }

        private void PrepareTilesTransition(TransitionType type, TransitionDirection direction, Action callback) {
            // Before a directional Enter, every tile is run through Exit with no direction, so the
            // staggered enter starts from the exited state; in every other case it continues at
            // once.
            if(type == TransitionType.Enter && direction != TransitionDirection.None) {
                Task task = new Task(m_Tiles.Count, callback);

                m_Tiles.ForEach(obj => {
                    obj.Transition(TransitionType.Exit, TransitionDirection.None, task.Increment);
                });
            }
            else {
                callback.AttemptInvoke();
            }
        }

        private void TransitionTiles(TransitionType type, TransitionDirection direction, Action callback) {
            if(direction != TransitionDirection.None) {
                // Directional transitions play the swoosh once for the whole panel, not once per
                // tile.
                SFXManager.Instance.PlayUISfx(UISfx.Swoosh);
            }

            Task task = new Task(m_Tiles.Count, callback);
            float tileDelay = GetTileDelay(direction);

            PrepareTilesTransition(type, direction, () => {
                // delayed calls when we have content to show
                for(int i = 0; i < m_Tiles.Count; i++) {
                    T tile = m_Tiles[i];
                    // Tiles start one after another: with seven tiles, a directional transition
                    // spaces them 0.05 s apart, and the last starts at 0.3 s.
                    float delay = i * tileDelay;

                    // Inactive tiles skip the animation but still report to the task, so every
                    // tile is counted.
                    if(tile.isActiveAndEnabled) {
                        tile.WaitFor(delay, () => {
                            tile.Transition(type, direction, task.Increment);
                        });
                    }
                    else {
                        task.Increment();
                    }
                }
            });
        }

        private void TransitionContentInfo(TransitionType type, TransitionDirection direction, Action callback) {
            // With a non-empty animation player, the info block is activated and animated for both
            // Enter and Exit; otherwise it is shown on Enter, hidden on Exit, and callback runs at
            // once.
            if(m_InfoAnimation != null && !m_InfoAnimation.IsEmpty) {
                m_ContentInfo.SetActive(true);
                m_InfoAnimation.Play(type, direction, callback);
            }
            else {
                if(m_ContentInfo != null) {
                    m_ContentInfo.SetActive(type == TransitionType.Enter);
                }

                callback.AttemptInvoke();
            }
        }

        private void OnTransitionComplete(TransitionType type, TransitionDirection direction, Action callback) {
            if(type == TransitionType.Exit) {
                DestroyTiles();
            }

            callback.AttemptInvoke();
        }

        private void OnTileSelected(ITile tile) {
            // The as cast gives null for a tile that isn't a T.
            Selected(tile as T);
        }

        private float GetTileDelay(TransitionDirection direction) {
            if(direction == TransitionDirection.None) {
                return 0f;
            }

            return TileDuration / m_Tiles.Count;
        }
    }
}
