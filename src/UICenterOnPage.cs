using UnityEngine;

// On the scroll view of a horizontal list: when a drag ends, the list snaps to the nearest page of entries.
public class UICenterOnPage : MonoBehaviour
{
	public delegate void OnPageSwitch(int pageTo);

	public OnPageSwitch onPageSwitch;
	public int countPerPage = 4;

	private NewUIItemConverterEntry[] childList;
	private Vector3 origin;

	private void Start()
	{
		origin = transform.localPosition;
	}

	public void SetChildList(NewUIItemConverterEntry[] childList)
	{
		this.childList = childList;
	}

	private void OnDragEnd()
	{
		float pageWidth = (childList[1].transform.localPosition.x - childList[0].transform.localPosition.x) * countPerPage;
		int activeCount = 0;
		for (int i = 0; i < childList.Length; i++)
		{
			if (childList[i].gameObject.active)
			{
				activeCount++;
			}
		}
		int page = Mathf.Clamp(Mathf.RoundToInt((origin.x - transform.localPosition.x) / pageWidth), 0, Mathf.Max(activeCount - 1, 0) / countPerPage);
		transform.localPosition = new Vector3(origin.x - page * pageWidth, origin.y, origin.z);
		onPageSwitch(page);
	}
}
