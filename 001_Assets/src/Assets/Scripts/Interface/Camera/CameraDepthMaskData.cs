using System;
using UnityEngine;

[Serializable]
public class CameraDepthMaskData {
	public string name;
	public kCameraControl camera;
	public bool insideOutScan;
	public Renderer[] visibleRenderers = new Renderer[0];
	public Collider[] scanColliders = new Collider[0];
	public Texture2D depthImage;
	public float maximumPixelDepth;
	public Texture2D insideOutDepthImage;
	public float maximumInsideOutPixelDepth;
	public bool createDepthImage;
	private Color[] depthImagePixels = new Color[0];
	private Color[] insideOutDepthImagePixels = new Color[0];
	[HideInInspector]
	public kCameraFreeview cameraFreeview;
	[HideInInspector]
	public kCameraOrbit cameraOrbit;
	[HideInInspector]
	public kCameraFixed cameraFixed;

	public virtual void SetDepthImagePixels(Color[] _pixels){
		depthImagePixels = _pixels;
	}
	
	public virtual void SetInsideOutDepthImagePixels(Color[] _pixels){
		insideOutDepthImagePixels = _pixels;
	}
	
	public virtual void InitPixels (int width, int height){
		InitPixels(true, width, height);
		InitPixels(false, width, height);
	}

	public virtual void InitPixels (bool insideOutScan, int width, int height){
		if (insideOutScan){
			if (insideOutDepthImage) {
				insideOutDepthImagePixels = insideOutDepthImage.GetPixels(0, 0, width, height);
			}
		}
		else{
			if (depthImage) {
				depthImagePixels = depthImage.GetPixels(0, 0, width, height);
			}
		}
	}
	
	public virtual Color GetPixel(int pixelIndex, bool insideOutScan){
		if (insideOutScan){
			if (pixelIndex < insideOutDepthImagePixels.Length)
				return insideOutDepthImagePixels[pixelIndex];
			else
				return Color.clear;
		}
		else{
			if (pixelIndex < depthImagePixels.Length)
				return depthImagePixels[pixelIndex];
			else
				return Color.clear;
		}
	}

	public virtual float GetAlpha(int pixelIndex, bool insideOutScan){
		if (insideOutScan){
			if (pixelIndex < insideOutDepthImagePixels.Length)
				return insideOutDepthImagePixels[pixelIndex].a;
			else
				return -1;
		}
		else{
			if (pixelIndex < depthImagePixels.Length)
				return depthImagePixels[pixelIndex].a;
			else
				return -1;
		}
	}
}
