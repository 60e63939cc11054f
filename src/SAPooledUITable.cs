using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list that builds only the cells in view and reuses the ones that scroll out.
/// Rows are CellSize apart along the list (section headers SectionSize when set), top to bottom
/// or left to right; the view is ViewSize long, or as long as the panel when ViewSize is unset.
/// Cells come from a handler asked for one index at a time; the handler takes its cell from
/// GetPooledInstance, which hands back a released cell of the same prefab before making a new one.
/// A list given to Populate is watched, so rows added to it later show up on their own.
/// KeepInvisible keeps cells that leave the view instead of releasing them, and
/// GenerateAllCellsFromStart builds every row at once, not only the rows in view.
/// </summary>
public class SAPooledUITable : MonoBehaviour
{
	public enum Direction
	{
		Vertical,
		Horizontal,
	}

	public Direction Arrangement = Direction.Vertical;
	public float CellSize = 100f;
	public float SectionSize = 0f;
	public float ViewSize = 0f;

	public bool KeepInvisible;
	public bool GenerateAllCellsFromStart;
	/// <summary>
	/// Gives the table a collider, so the list can be dragged.
	/// </summary>
	public bool CreateDragCollider = true;

	[SerializeField]
	UIScrollView scrollView;

	Func<int, GameObject> buildCell;
	Func<int> liveCount;
	int fixedCount;
	// For sections: where each row starts, and whether it is a section header.
	List<float> rowStarts;
	List<bool> rowIsHeader;

	readonly SortedDictionary<int, GameObject> cells = new SortedDictionary<int, GameObject>();
	readonly Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();
	readonly Dictionary<GameObject, GameObject> prefabOfInstance = new Dictionary<GameObject, GameObject>();

	float scrollPosition;
	float scrollTarget;
	float scrollSpeed;
	bool scrolling;
	int version;

	public UIScrollView ScrollView
	{
		get
		{
			if (scrollView == null) {
				scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			}
			return scrollView;
		}
	}

	/// <summary>
	/// The number of rows: the watched list's count, or the number set here for a table filled by
	/// index alone.
	/// </summary>
	public int NumberOfCells
	{
		get { return liveCount != null ? liveCount() : fixedCount; }
		set
		{
			liveCount = null;
			rowStarts = null;
			rowIsHeader = null;
			fixedCount = value;
		}
	}

	/// <summary>
	/// The cells built now, in row order.
	/// </summary>
	public IEnumerable<GameObject> VisibleCells
	{
		get { return new List<GameObject>(cells.Values); }
	}

	public float ScrollPosition
	{
		get { return scrollPosition; }
	}

	/// <summary>
	/// Fills the table by index; the number of rows is then set through NumberOfCells.
	/// </summary>
	public void Populate(Func<SAPooledUITable, int, GameObject> cellHandler)
	{
		Fill(index => cellHandler(this, index), null, 0);
	}

	/// <summary>
	/// One row per item of data, each built by the handler; the list is watched for new items.
	/// </summary>
	public void Populate<T>(Func<SAPooledUITable, T, int, GameObject> cellHandler, IList<T> data)
	{
		Fill(index => cellHandler(this, data[index], index), () => data.Count, 0);
	}

	/// <summary>
	/// One row per item of data, each a pooled instance of prefab handed to setup.
	/// </summary>
	public void Populate<TCell, TData>(TCell prefab, IList<TData> data, Action<TCell, TData> setup) where TCell : Component
	{
		Populate<TData>((table, item, index) => {
			TCell cell = GetPooledInstance(prefab);
			setup(cell, item);
			return cell.gameObject;
		}, data);
	}

	/// <summary>
	/// One row per item of data, each a pooled instance of the prefab chosen for it. An item with
	/// no prefab gets no cell; setup is still called for it, with a null cell.
	/// </summary>
	public void Populate<TCell, TData>(Func<TData, TCell> prefabFor, IList<TData> data, Action<TCell, TData> setup) where TCell : Component
	{
		Populate<TData>((table, item, index) => {
			TCell prefab = prefabFor(item);
			TCell cell = prefab != null ? GetPooledInstance(prefab) : null;
			setup(cell, item);
			return cell != null ? cell.gameObject : null;
		}, data);
	}

	/// <summary>
	/// Each section is a header row followed by one row per item; headers are built by
	/// sectionHandler, rows by rowHandler with the section and row index.
	/// </summary>
	public void PopulateSections<T>(List<List<T>> sections, Func<SAPooledUITable, int, GameObject> sectionHandler, Func<SAPooledUITable, T, int, int, GameObject> rowHandler)
	{
		var sectionOfRow = new List<int>();
		var indexInSection = new List<int>();
		for (int s = 0; s < sections.Count; s++) {
			sectionOfRow.Add(s);
			indexInSection.Add(-1);
			List<T> rows = sections[s];
			int rowCount = rows == null ? 0 : rows.Count;
			for (int r = 0; r < rowCount; r++) {
				sectionOfRow.Add(s);
				indexInSection.Add(r);
			}
		}
		var starts = new List<float>();
		var headers = new List<bool>();
		float start = 0f;
		for (int i = 0; i < sectionOfRow.Count; i++) {
			bool header = indexInSection[i] < 0;
			starts.Add(start);
			headers.Add(header);
			start += RowSize(header);
		}
		Fill(index => {
			int section = sectionOfRow[index];
			int row = indexInSection[index];
			return row < 0 ? sectionHandler(this, section) : rowHandler(this, sections[section][row], section, row);
		}, null, sectionOfRow.Count, starts, headers);
	}

	/// <summary>
	/// A cell made from prefab: a released one when there is one, else a new one under the table.
	/// </summary>
	public T GetPooledInstance<T>(T prefab) where T : Component
	{
		return GetPooledInstance<T>(prefab.gameObject);
	}

	public T GetPooledInstance<T>(GameObject prefab) where T : Component
	{
		GameObject instance = null;
		Stack<GameObject> pool;
		if (pools.TryGetValue(prefab, out pool)) {
			while (instance == null && pool.Count > 0) {
				instance = pool.Pop();
			}
		}
		if (instance == null) {
			instance = NGUITools.AddChild(gameObject, prefab);
			prefabOfInstance[instance] = prefab;
		}
		instance.SetActive(true);
		return instance.GetComponent<T>();
	}

	/// <summary>
	/// Releases every cell and builds the rows in view again, from the top when resetPosition.
	/// </summary>
	public void Refresh(bool resetPosition)
	{
		ReleaseAll();
		if (resetPosition) {
			scrollPosition = 0f;
			scrolling = false;
		}
		UpdateCells();
	}

	public void Refresh()
	{
		Refresh(false);
	}

	/// <summary>
	/// Empties the table: its cells are released and it has no rows until populated again.
	/// </summary>
	public void RemoveAll()
	{
		version++;
		ReleaseAll();
		buildCell = null;
		liveCount = null;
		rowStarts = null;
		rowIsHeader = null;
		fixedCount = 0;
		scrollPosition = 0f;
		scrolling = false;
	}

	/// <summary>
	/// Scrolls so the row at index comes to the start of the view (or as near as the list
	/// allows); a speed above zero moves there over the next frames, faster for higher speeds.
	/// </summary>
	public void ScrollToIndex(int index, float speed)
	{
		int count = NumberOfCells;
		if (count == 0) {
			return;
		}
		scrollTarget = ClampScroll(RowStart(Mathf.Clamp(index, 0, count - 1)));
		if (speed > 0f) {
			scrollSpeed = speed;
			scrolling = true;
		} else {
			scrolling = false;
			scrollPosition = scrollTarget;
			UpdateCells();
		}
	}

	void Update()
	{
		if (scrolling) {
			scrollPosition = Mathf.Lerp(scrollPosition, scrollTarget, Mathf.Clamp01(scrollSpeed * Time.deltaTime));
			if (Mathf.Abs(scrollPosition - scrollTarget) < 0.5f) {
				scrollPosition = scrollTarget;
				scrolling = false;
			}
		}
		UpdateCells();
	}

	/// <summary>
	/// A drag on the list moves it with the finger.
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		scrolling = false;
		scrollPosition = ClampScroll(scrollPosition + (Arrangement == Direction.Vertical ? delta.y : -delta.x));
		UpdateCells();
	}

	void Fill(Func<int, GameObject> builder, Func<int> count, int rows, List<float> starts = null, List<bool> headers = null)
	{
		version++;
		ReleaseAll();
		buildCell = builder;
		liveCount = count;
		fixedCount = rows;
		rowStarts = starts;
		rowIsHeader = headers;
		Collider dragCollider = GetComponent<Collider>();
		if (CreateDragCollider && dragCollider == null) {
			dragCollider = gameObject.AddComponent<BoxCollider>();
		}
		if (dragCollider != null) {
			dragCollider.enabled = CreateDragCollider;
		}
		Refresh(true);
	}

	/// <summary>
	/// Builds the rows that should have cells and releases the rest, then places every cell.
	/// </summary>
	void UpdateCells()
	{
		if (buildCell == null) {
			return;
		}
		int count = NumberOfCells;
		scrollPosition = ClampScroll(scrollPosition);

		int first = 0;
		int last = count - 1;
		if (!GenerateAllCellsFromStart) {
			float viewEnd = scrollPosition + ViewLength();
			first = count;
			last = -1;
			for (int i = 0; i < count; i++) {
				float start = RowStart(i);
				if (start >= viewEnd) {
					break;
				}
				if (start + RowSize(i) > scrollPosition) {
					first = Mathf.Min(first, i);
					last = i;
				}
			}
		}

		var drop = new List<int>();
		foreach (int index in cells.Keys) {
			if (index >= count || (!KeepInvisible && (index < first || index > last))) {
				drop.Add(index);
			}
		}
		foreach (int index in drop) {
			Release(cells[index]);
			cells.Remove(index);
		}

		// A handler may change or empty the table while it builds a cell (a page request that
		// answers at once); the build stops there and the next update carries on.
		int buildVersion = version;
		for (int i = first; i <= last && i < count; i++) {
			if (cells.ContainsKey(i)) {
				continue;
			}
			GameObject cell = buildCell(i);
			if (version != buildVersion) {
				if (cell != null) {
					Release(cell);
				}
				return;
			}
			if (cell != null) {
				cells[i] = cell;
			}
		}

		foreach (var pair in cells) {
			Place(pair.Value, pair.Key);
		}
	}

	void Place(GameObject cell, int index)
	{
		if (cell == null) {
			return;
		}
		Transform t = cell.transform;
		float offset = RowStart(index) - scrollPosition;
		float z = t.localPosition.z;
		t.localPosition = Arrangement == Direction.Vertical ? new Vector3(0f, -offset, z) : new Vector3(offset, 0f, z);
	}

	void Release(GameObject cell)
	{
		if (cell == null) {
			return;
		}
		cell.SetActive(false);
		GameObject prefab;
		if (prefabOfInstance.TryGetValue(cell, out prefab)) {
			Stack<GameObject> pool;
			if (!pools.TryGetValue(prefab, out pool)) {
				pool = new Stack<GameObject>();
				pools[prefab] = pool;
			}
			pool.Push(cell);
		}
	}

	void ReleaseAll()
	{
		foreach (GameObject cell in cells.Values) {
			Release(cell);
		}
		cells.Clear();
	}

	float RowSize(bool header)
	{
		return header && SectionSize > 0f ? SectionSize : CellSize;
	}

	float RowSize(int index)
	{
		return RowSize(rowIsHeader != null && index < rowIsHeader.Count && rowIsHeader[index]);
	}

	float RowStart(int index)
	{
		if (rowStarts != null && index < rowStarts.Count) {
			return rowStarts[index];
		}
		return index * CellSize;
	}

	float ContentLength()
	{
		int count = NumberOfCells;
		return count == 0 ? 0f : RowStart(count - 1) + RowSize(count - 1);
	}

	float ViewLength()
	{
		if (ViewSize > 0f) {
			return ViewSize;
		}
		UIPanel panel = UIPanel.Find(transform);
		if (panel != null) {
			return Arrangement == Direction.Vertical ? panel.height : panel.width;
		}
		return Arrangement == Direction.Vertical ? Screen.height : Screen.width;
	}

	float ClampScroll(float position)
	{
		return Mathf.Clamp(position, 0f, Mathf.Max(0f, ContentLength() - ViewLength()));
	}
}
