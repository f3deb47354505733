/*
 * Ordered list of item data paired with tap actions, which ListPrefab reads by index; it holds no
 * display state.
 */
using System.Collections.Generic;
using System;

public class ListViewAdapter
{
	public class DataWithAction
	{
		public object data;
		public Action tapAction;

		public DataWithAction(object data, Action tapAction)
		{
			this.data = data;
			this.tapAction = tapAction;
		}
	}

	private List<DataWithAction> dataList;

	public ListViewAdapter()
	{
		dataList = new List<DataWithAction>();
	}
	
	public void AddHeader(object data, Action tapAction = null)
	{
		// Headers go to the front, shifting every existing index up by one.
		dataList.Insert(0, new DataWithAction(data, tapAction));
	}
  
	public void Add(object content, Action setupAction)
	{
		dataList.Add(new DataWithAction(content, setupAction));
	}
	
  public void Add(object data)
  {
    // A no-op action instead of null, so GetAction returns a callable action for these entries.
    dataList.Add(new DataWithAction(data, () => { }));
  }
	
	public object GetData(int index)
	{
		if (dataList == null) {return null;}
		// Indices at or past the end give null, which ListPrefab treats as having nothing to bind.
		if (index >= dataList.Count) {
			return null;
		}
		return dataList[index].data;
	}
	
	public Action GetAction(int index)
	{
		if (dataList == null) {return null;}
		if (index >= dataList.Count) {
			return null;
		}
		return dataList[index].tapAction;
	}
	
	public int Count
	{
		get
		{
			return dataList.Count;
		}
	}
	
	public void Reverse()
	{
		dataList.Reverse();
	}
}
