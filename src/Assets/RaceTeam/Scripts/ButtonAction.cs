/*
 * Gaze-driven button. When gaze enters, it shows the selection radial (starting the fill when
 * AutoClick is set) and can scale up the button. When the radial completes while gaze is still on
 * the button, it raises the static OnButtonActivate with Btype. Every subscriber therefore
 * receives presses from all buttons and chooses what to do by the button type. Update also lets
 * the horizontal axis trigger the next-car and previous-car buttons.
 */
using UnityEngine;
using VRStandardAssets.Utils;
using DG.Tweening;

/// <summary>
/// for interactive with staff in scene
/// </summary>
public class ButtonAction : MonoBehaviour {

	[SerializeField]
	private SelectionRadial m_SelectionRadial; 
	public bool AutoClick;
	public bool UseButtonAnimation;
	public ButtonActionType Btype;
	private VRInteractiveItem m_InteractiveItem;  
	private bool m_GazeOver;

	private Vector3 DefaultScale;                  
	private Vector3 AnimScale;
	/// <summary>
	/// The scale is captured lazily on the first hover, so DefaultScale is the scale at that
	/// moment, and AnimScale is 10% larger.
	/// </summary>
	private bool Inited;
	private float previos;
	public static event System.Action<ButtonActionType> OnButtonActivate;

	#region base methods

	private void Awake()
	{
		m_InteractiveItem = GetComponent<VRInteractiveItem>();
	}

	private void InitAnimation()
	{
		DefaultScale = transform.localScale;
		AnimScale = DefaultScale * 1.1f;
		Inited = true;
	}

	private void OnEnable()
	{
		m_InteractiveItem.OnOver += HandleOver;
		m_InteractiveItem.OnOut += HandleOut;
		// Each subscription here is removed in OnDisable, so a disabled button receives no gaze or
		// radial events.
		m_SelectionRadial.OnSelectionComplete += HandleSelectionComplete;
		m_GazeOver = false;
	}


	private void OnDisable()
	{
		m_InteractiveItem.OnOver -= HandleOver;
		m_InteractiveItem.OnOut -= HandleOut;
		m_SelectionRadial.OnSelectionComplete -= HandleSelectionComplete;
	}

	private void HandleOver()
	{
		m_SelectionRadial.Show();

		if (AutoClick)
		{
			m_SelectionRadial.HandleDown();
		}
		m_GazeOver = true;

		if (UseButtonAnimation)
			StartAnimation();
	}

	void StartAnimation()
	{
		if (!Inited) InitAnimation();
		transform.DOScale(AnimScale, 0.5f).SetEase(Ease.OutBounce);
	}

	void ResetAnimation()
	{
		transform.DOScale(DefaultScale, 0.5f).SetEase(Ease.OutBounce);
		
	}

	private void HandleOut()
	{
		m_SelectionRadial.Hide();
		m_SelectionRadial.HandleUp();
		m_GazeOver = false;

		if (UseButtonAnimation)
			ResetAnimation();
	}

	private void HandleSelectionComplete()
	{ 
		// A completion counts only while gaze is still on this button; HandleOut clears the flag.
		if (m_GazeOver)
            ActivateButton();                                 //определяем по какой кнопке кликнули
	}

	private void ActivateButton()
	{ 
		if (OnButtonActivate != null)
			OnButtonActivate(Btype);                       //передаём подписчикам тип кнопки на которую нажали

	}

	void Update()
	{
		// Edge-triggered: for example, an axis value of 0.7 fires _CAR_NEXT once, holding it at
		// 0.9 does nothing more, and only a return to exactly 0 rearms it. Values between 0 and
		// 0.5 neither fire nor rearm.
		float Horizontal = Input.GetAxis("Horizontal");
		if(Mathf.Abs(Horizontal)>0.5f) 
		{
            if (previos == 0 )
            {
                previos = Horizontal;
                if (Mathf.Sign(Horizontal) > 0 && Btype == ButtonActionType._CAR_NEXT)
                {if (OnButtonActivate != null) OnButtonActivate(Btype);}

                else if(Mathf.Sign(Horizontal) <0  && Btype == ButtonActionType._CAR_PREVIOS)
                {if (OnButtonActivate != null) OnButtonActivate(Btype);}
            }
        }
        else if (Horizontal ==0)
        {
            previos = 0;
        }
    }

	#endregion
}
