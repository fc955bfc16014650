/*
 * Records a mesh object's setup: its original name, tag, layer, parent and position, whether it
 * was processed or generated and from what source, optional source dimensions and offset, and its
 * sub-part settings and meshes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshCore_Settings : MonoBehaviour {
  public bool showInternalValues;
  public string originalName = "unset";
  public string originalTag = "unset";
  public bool addedProperly = false;
  public GameObject parentGroup;
  public int originalLayer;
  public Transform originalParent;
  public bool isProcessed = false;
  public bool wasGenerated = false;
  public GameObject generatedSource;
  public Vector3 sourceDimension = Vector3.zero;
  public Vector3 sourceOffset = Vector3.zero;
  public Vector3 originalPosition = Vector3.zero;
  public bool useSourceDimensions = false;
  public bool useSourceOffset = false;

  public bool isSubPart = false;
  public List<MeshCore_Settings> subParts;
  public List<Mesh> subMeshes;

  public void updateSubMeshes() {
    
  }
}
