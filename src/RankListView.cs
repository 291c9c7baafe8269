/*
 * Loads a leaderboard and shows it in a scroll list. Enabling the view loads list 1, and the tab
 * buttons load others by id. Each load sends a Toplist request, shows the refresh overlay and
 * waits for TopListEvent. The handler then rebuilds the rows from GameManager.Toplist.
 */
using UnityEngine;
using UnityEngine.UI;

// 排行榜主控
public class RankListView : MonoBehaviour {
    public GameObject RankListPrefab;
    public GameObject RankListScroll;

    /// <summary>
    /// The list id last requested; it also picks the rank icon and the RankName used for stars.
    /// </summary>
    int index;

	void Start () {
	}

    private void OnEnable()
    {
        LoadRankList(1);
    }

    void LoadRankList(int id)
    {
        index = id;
        NetworkManager.Instance.Toplist(index);
        EventManager.StartListening(EventManager.TopListEvent, getRankList);
        GameManager.Instance.viewManager.ShowRefreshView(true);
    }

    void getRankList()
    {
        GameManager.Instance.viewManager.ShowRefreshView(false);
        // Unsubscribing here means each request rebuilds the list only once.
        EventManager.StopListening(EventManager.TopListEvent, getRankList);
        RefreshRankList();
    }

	// 排行榜按钮
	public void onRankListButton(int id)
    {
        AudioManager.Main.PlayButtonSound();
        LoadRankList(id);
    }

	// 刷新内容
	void RefreshRankList()
    {
        // GetComponentsInChildren also returns Content itself at index 0, so the loop starts at 1
        // and destroys only the rows.
        Transform[] children = RankListScroll.transform.Find("Viewport/Content").GetComponentsInChildren<Transform>();
        // A scrollbar value of 1 is the top of the list.
        RankListScroll.transform.Find("Scrollbar Vertical").GetComponent<Scrollbar>().value = 1.0f;
        for (int i = 1; i < children.Length; i++) {
            Destroy(children[i].gameObject);
        }
        for (int i = 0; i < GameManager.Instance.Toplist.Count; i++) {
			GameObject row = Instantiate(RankListPrefab, RankListScroll.transform.Find("Viewport/Content"));
			// List id 1 maps to RankName value 0.
			int star = GameManager.Instance.calculatePlayerRankStar((RankName)index -1,GameManager.Instance.Toplist[i].cups);
			Sprite s = Resources.Load("UI/Sprites/37_" + index, typeof(Sprite)) as Sprite;
			row.transform.Find("Rank").GetComponent<Image>().sprite = s;
            s = Resources.Load("UI/Sprites/32_" + star, typeof(Sprite)) as Sprite;
            row.transform.Find("Rank/Star").GetComponent<Image>().sprite = s;
            row.transform.Find("Rank/Star").GetComponent<Image>().SetNativeSize();
            row.transform.Find("Num").GetComponent<Text>().text = (i + 1).ToString();
            row.transform.Find("Name").GetComponent<Text>().text = GameManager.Instance.Toplist[i].name;
            row.transform.Find("Cups").GetComponent<Text>().text = GameManager.Instance.Toplist[i].cups.ToString();
            // Rows are placed 115 units apart going down, and Content is sized to match; 10 rows
            // give a height of 1150.
            row.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -115*i);
        }
        RankListScroll.transform.Find("Viewport/Content").GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 115f*GameManager.Instance.Toplist.Count);
    }
}
