/*
 * Switches among the full-screen views in _theViews, keeping only the one whose name matches
 * active, and covers the switch with a black overlay image. Popup panels are shown by activating
 * them and moving them to the front of their siblings. ShowView raises the overlay, waits 0.15 s,
 * then switches, while OverView fades it in every frame and sends it back behind the views once it
 * has been up for 0.2 s.
 */
using UnityEngine;
using System.Collections;

public class ViewManager : MonoBehaviour 
{
	public GameObject[] _theViews;
	
	public UnityEngine.UI.Image _overView;
	public GameObject messageView;

	public GameObject ConfirmDlgView;
	public GameObject RefreshView;
	public GameObject RateUsView;

    private float _mSpeed = 0;
    private int _alpha;
    private float _showTime = 0;

    void Awake()
	{
		GameManager.Instance.isLoad = true;
	}

	void Start()
	{
		//调整分辨率的比列
		float aspectOffset = Mathf.Abs((float)Screen.width / Screen.height - 1.3333334f);
		if (aspectOffset < 0.001)
		{
			transform.GetComponent<UnityEngine.UI.CanvasScaler>().matchWidthOrHeight = 0;
		}

		_overView.gameObject.transform.SetAsLastSibling();
		
		_theViews[0].SetActive(true);
		for(int i=1; i<_theViews.Length; i++) _theViews[i].SetActive(false);
		
		GameManager.Instance.isLoad = false;
	}
    void Update()
    {
        OverView();
    }
    public void onShowView(string viewName)
    {        
        if (string.IsNullOrEmpty(viewName))
            return;
        
        AudioManager.Main.PlayButtonSound();
        
        StartCoroutine(ShowView(viewName));        
    }

    public void ShowViewNow(string viewName)
    {
        AudioManager.Main.PlayButtonSound();

        for (int i = 0; i < _theViews.Length; i++)
        {
            // Views are matched by GameObject name; a name matching none leaves every view
            // inactive.
            if (_theViews[i].name.Equals(viewName))
            {
                _theViews[i].SetActive(true);
            }
            else
            {
                _theViews[i].SetActive(false);
            }
        }
    }

	public void ShowMessageView()
	{
		messageView.SetActive(true);
		messageView.transform.SetAsLastSibling();
    }
	
	public void ShowConfirmDLgView()
	{
		ConfirmDlgView.SetActive(true);
		ConfirmDlgView.transform.SetAsLastSibling();	
	}

	public void ShowRefreshView(bool isShow)
	{
		RefreshView.SetActive(isShow);
		RefreshView.transform.SetAsLastSibling();
	}

	public void ShowRateView()
	{
		RateUsView.SetActive(true);
		RateUsView.transform.SetAsLastSibling();	
	}


    public IEnumerator ShowView(string viewName)
    {
        _alpha = 1;
        _overView.gameObject.transform.SetAsLastSibling();

        yield return new WaitForSeconds(0.15f);
        for (int i = 0; i < _theViews.Length; i++)
        {
            if (_theViews[i].name.Equals(viewName))
            {
                _theViews[i].SetActive(true);
            }
            else
            {
                _theViews[i].SetActive(false);
            }
        }		
    }
    private void OverView()
    {
        // SmoothDamp eases the alpha toward _alpha over about 0.1 s, tracking velocity in _mSpeed.
        _overView.color = new Color(0, 0, 0, Mathf.SmoothDamp(_overView.color.a, _alpha, ref _mSpeed, 0.1f));

        if (_alpha == 1)
            _showTime += Time.deltaTime;

        // _showTime grows only while _alpha is 1; past 0.2 s the overlay drops behind its siblings
        // and fades back out.
        if (_showTime > 0.2)
        {
            _overView.gameObject.transform.SetAsFirstSibling();
            _alpha = 0;
            _showTime = 0;
        }
    }
}
