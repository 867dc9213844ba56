/*
 * Two-value enum choosing between a thumbnail and a full-size photo.
 */
using UnityEngine;


public enum AN_CameraCaptureType { Thumbnail, FullSizePhoto }
