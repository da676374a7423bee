/*
 * A MonoBehaviour with only an empty constructor; it holds no state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeasonalPanel : MonoBehaviour
{
	public SeasonalPanel ()
	{
	}
}
