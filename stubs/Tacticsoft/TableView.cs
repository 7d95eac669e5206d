// Stand-in for Tacticsoft's TableView (Unity UI table view): asks its dataSource for the number of rows
// and each row's cell, places the cells under the content transform in row order, top to bottom, and
// keeps the cells of an earlier load aside for GetReusableCell. It loads in the first Update after
// dataSource is set, or when ReloadData is called.
using System.Collections.Generic;
using UnityEngine;

namespace Tacticsoft
{
	public interface ITableViewDataSource
	{
		int GetNumberOfRowsForTableView(TableView tableView);
		float GetHeightForRowInTableView(TableView tableView, int row);
		TableViewCell GetCellForRowInTableView(TableView tableView, int row);
	}

	public class TableViewCell : MonoBehaviour
	{
		/// <summary>The pool a cell goes back to; by default the name of the cell's class.</summary>
		public virtual string reuseIdentifier
		{
			get { return GetType().Name; }
		}
	}

	public class TableView : MonoBehaviour
	{
		/// <summary>Where the cells are placed (the scroll view's content); this object's transform when not set.</summary>
		public RectTransform content;

		ITableViewDataSource _dataSource;
		bool requiresReload;
		readonly List<TableViewCell> visibleCells = new List<TableViewCell>();
		readonly Dictionary<string, List<TableViewCell>> reusableCells = new Dictionary<string, List<TableViewCell>>();
		Transform reusableCellContainer;

		public ITableViewDataSource dataSource
		{
			get { return _dataSource; }
			set
			{
				_dataSource = value;
				requiresReload = true;
			}
		}

		void Update()
		{
			if (requiresReload)
			{
				ReloadData();
			}
		}

		/// <summary>Puts the current cells aside and asks the dataSource for every row again.</summary>
		public void ReloadData()
		{
			requiresReload = false;
			foreach (TableViewCell cell in visibleCells)
			{
				putAside(cell);
			}
			visibleCells.Clear();
			if (_dataSource == null)
			{
				return;
			}

			Transform parent = content != null ? content : transform;
			int rows = _dataSource.GetNumberOfRowsForTableView(this);
			float top = 0;
			for (int row = 0; row < rows; row++)
			{
				TableViewCell cell = _dataSource.GetCellForRowInTableView(this, row);
				float height = _dataSource.GetHeightForRowInTableView(this, row);
				if (cell == null)
				{
					top += height;
					continue;
				}
				cell.transform.SetParent(parent);
				RectTransform rectTransform = cell.transform as RectTransform;
				if (rectTransform != null)
				{
					rectTransform.anchoredPosition = new Vector2(0, -top);
				}
				cell.gameObject.SetActive(true);
				visibleCells.Add(cell);
				top += height;
			}
			RectTransform contentRect = parent as RectTransform;
			if (contentRect != null)
			{
				contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, top);
			}
			Debug.Log("TableView " + name + ": " + rows + " rows");
		}

		/// <summary>A cell put aside with this reuseIdentifier, or null when there is none.</summary>
		public TableViewCell GetReusableCell(string reuseIdentifier)
		{
			List<TableViewCell> pool;
			if (reuseIdentifier == null || !reusableCells.TryGetValue(reuseIdentifier, out pool))
			{
				return null;
			}
			while (pool.Count > 0)
			{
				TableViewCell cell = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
				if (cell != null)
				{
					return cell;
				}
			}
			return null;
		}

		void putAside(TableViewCell cell)
		{
			if (cell == null)
			{
				return;
			}
			if (reusableCellContainer == null)
			{
				GameObject container = new GameObject("ReusableCells");
				container.SetActive(false);
				container.transform.SetParent(transform);
				reusableCellContainer = container.transform;
			}
			cell.gameObject.SetActive(false);
			cell.transform.SetParent(reusableCellContainer);
			List<TableViewCell> pool;
			if (!reusableCells.TryGetValue(cell.reuseIdentifier, out pool))
			{
				pool = new List<TableViewCell>();
				reusableCells[cell.reuseIdentifier] = pool;
			}
			pool.Add(cell);
		}
	}
}
