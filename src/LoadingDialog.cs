/*
 * A blocking loading overlay with two entry points. ShowDialog opens an instance that closes
 * itself after a delay and then runs the callback. StartLoading and EndLoading share one static
 * instance, so repeated starts open only one panel, and back presses are swallowed.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadingDialog : Dialog {
	private static LoadingDialog loadingPanel;


	public static void ShowDialog(float dismissTime, Action dismissCallback)
	{
		LoadingDialog dialog = (LoadingDialog)DialogUtil.ShowDialog("LoadingPanel");
		dialog.StartAutoDismiss(dismissTime, dismissCallback);

	}

	public static void StartLoading() {
		if(loadingPanel != null) {
			return;
		}

		loadingPanel = (LoadingDialog)DialogUtil.ShowDialog("LoadingPanel");
	}

	public static void EndLoading() {
		if(loadingPanel != null) {
			loadingPanel.Close();
			loadingPanel = null;
		}
	}

	protected override bool HandleBackEvent() {
		return true;
	}
	
	private void StartAutoDismiss(float dismissTime, Action dismissCallback)
	{
		StartCoroutine(AutoDismiss(dismissTime, dismissCallback));
	}
	
	private IEnumerator AutoDismiss(float dismissTime, Action dismissCallback)
	{
		yield return new WaitForSeconds(dismissTime);
		Close();
		// The callback runs after Close is called, and a null callback is skipped.
		if (dismissCallback != null) {
			dismissCallback();
		}
	}
}
