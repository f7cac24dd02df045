/*
 * Rotates this object every late update, even in the editor, toward m_TargetOffset.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraTarget : MonoBehaviour {

	public Transform m_TargetOffset;

	void LateUpdate()
	{
		transform.LookAt(m_TargetOffset);	
	}
}
