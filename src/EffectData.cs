using System;
using UnityEngine;
 
using Random=UnityEngine.Random;
 

/// <summary>
/// 	Effect Data.
/// </summary> 
[Serializable]
public class EffectData
{ 
	public float m_fTimeSec = 0.0f; // 실행 시간
	public GameObject m_goEffect = null;
	public int m_SortingLayerID = 0; // Layer ID
	public int m_SortingOrder = 0; // 이펙트 Layer Order
 
	#region 에디터용 데이터
	/// <summary>
	/// These fields only drive the editor layout.
	/// </summary>
	public bool m_bFoldoutOpen = true; // Foldout opened? closed?	

	public bool m_bTransformFoldout = true; // Transform Foldout	
	/// <summary>
	/// Zero position and rotation with unit scale leave the effect's transform unchanged.
	/// </summary>
	public Vector3 m_goPos = Vector3.zero; // 위치
	public Vector3 m_goRotation = Vector3.zero; // 회전값
	public Vector3 m_goScale = Vector3.one; // 크기
	
	public bool m_bSortingFoldout = true; // Effect Sorting Foldout	
	#endregion
}
