using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.CrossPlatformInput;

public class JoyStick :MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
    //如果taoc摇杆，设置为true
    public bool isClick = false;
    private Vector2 origin;//图片的原始位置
    private Vector2 buttonDis;//鼠标点击在按键中的位置与按键原点的偏移
    private RectTransform Rtransform;//按键自己的变换组件
    public      float              Degree;
    public enum AxisOption// Options for which axes to use
    {
        Both, // Use both
        OnlyHorizontal, // Only horizontal
        OnlyVertical // Only vertical
    }
    public AxisOption axesToUse = AxisOption.Both;                              // The options for the axes that the still will use

    private string horizontalAxisName = "THorizontal";
    private string verticalAxisName = "TVertical";
    bool m_UseX = true;  // Toggle for using the x axis
    bool m_UseY = true;  // Toggle for using the Y axis
    CrossPlatformInputManager.VirtualAxis m_HorizontalVirtualAxis; // Reference to the joystick in the cross platform input
    CrossPlatformInputManager.VirtualAxis m_VerticalVirtualAxis;   // Reference to the joystick in the cross platform input



    void OnEnable()
    {
        
    }
    void OnStop()
    { 
    }

    private void CreateVirtualAxes()
    {
        // The flags are set before the axes are fetched. An unused axis stays null, so
        // UpdateVirtualAxes must keep its m_UseX and m_UseY guards.
        m_UseX = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyHorizontal);
        m_UseY = (axesToUse == AxisOption.Both || axesToUse == AxisOption.OnlyVertical);
        // create new axes based on axes to use
        if (m_UseX)
        {
            // An axis already registered under this name is reused rather than registered again,
            // so every user of THorizontal or TVertical shares one value.
            m_HorizontalVirtualAxis = CrossPlatformInputManager.GetVirtualAxis(horizontalAxisName);
            if (m_HorizontalVirtualAxis == null)
            {
                m_HorizontalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
                CrossPlatformInputManager.RegisterVirtualAxis(m_HorizontalVirtualAxis);
            }
        }
        if (m_UseY)
        {
            m_VerticalVirtualAxis = CrossPlatformInputManager.GetVirtualAxis(verticalAxisName);
            if (m_VerticalVirtualAxis == null)
            {
                m_VerticalVirtualAxis = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
                CrossPlatformInputManager.RegisterVirtualAxis(m_VerticalVirtualAxis);
            }
        }
    }
    void Start()
    {
        CreateVirtualAxes();
        Rtransform = GetComponent<RectTransform>();
        origin = Rtransform.anchoredPosition;

    }

    public float GetHorizontal()
    {
        return Rtransform.anchoredPosition.x - origin.x;
    }
    public float GetVertical()
    {
        return Rtransform.anchoredPosition.y - origin.y;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!isClick)
        {

            // This is the offset between the pointer and the rest position, captured once per
            // press. OnDrag then keeps the knob at that distance from the pointer instead of
            // snapping its centre onto it.
            buttonDis = eventData.position - origin;
            isClick = true;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Returning to the rest position and zeroing both axes stops movement as soon as the
        // finger lifts.
        Rtransform.anchoredPosition = origin;
        isClick = false;
        UpdateVirtualAxes(Vector3.zero);

        
    }

    public void OnDrag(PointerEventData eventData)
    {
        Rtransform.anchoredPosition = eventData.position - buttonDis;
        // move points from the knob back to the rest position, and UpdateVirtualAxes negates it.
        // The axes therefore get the raw displacement, with no clamp or scaling: a knob 30 units
        // right gives 30.
        Vector2 move = origin - Rtransform.anchoredPosition;

        UpdateVirtualAxes(new Vector3(move.x, move.y, 0));


    }

    //update the joystick by passing in a value. 


    private void UpdateVirtualAxes(Vector3 value)
    {
        if (m_UseX)
        {
                m_HorizontalVirtualAxis.Update(-value.x);

        }

        if (m_UseY)
        {
            m_VerticalVirtualAxis.Update(-value.y);
        }


    }
}
