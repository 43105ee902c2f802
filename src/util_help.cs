/*
 * Hooks NGUI button clicks and input submits to a method named on target; go must carry a UIButton
 * or UIInput.
 */
using UnityEngine;

/// <summary>
/// Adds NGUI event delegates to a button's onClick or an input's onSubmit.
/// </summary>
public static class util_help {
	public static void ConnEventOnClick(GameObject go, MonoBehaviour target, string method) {
		EventDelegate.Add(go.GetComponent<UIButton>().onClick, new EventDelegate(target, method));
	}

	public static void ConnEventOnClickArg_int0(GameObject go, MonoBehaviour target, string method, int arg) {
		EventDelegate delegate_ = new EventDelegate(target, method);
		// The named method must take at least one parameter, else parameters[0] is out of range;
		// arg is passed on every click.
		delegate_.parameters[0].value = arg;
		EventDelegate.Add(go.GetComponent<UIButton>().onClick, delegate_);
	}

	public static void ConnEventInputOnSubmit(GameObject go, MonoBehaviour target, string method) {
		EventDelegate.Add(go.GetComponent<UIInput>().onSubmit, new EventDelegate(target, method));
	}
}
