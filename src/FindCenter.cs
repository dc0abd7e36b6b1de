using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using SimpleJSON;

public class FindCenter : MonoBehaviour
{
	public Transform flag;
	Vector3[][] sampleCenterPoint;

	Vector3[][] sampleCenterPointMaxR;
	private void Start()
	{
	}
	public int step = 256;
	public int perStepLength = 1;
	/// <summary>
	/// Returns the alpha-weighted centroid in pixels, with rows counted bottom to top as GetPixels
	/// orders them, offset by half the width and height. A fully transparent texture gives total 0
	/// and NaN.
	/// Example: opaque pixels at (0,0) and (2,0) on a 4x4 texture give centroid (1,0), returned as
	/// (-1,-2).
	/// </summary>
	public Vector2 CenterPosition()
	{
		Texture2D tex = GetComponent<RawImage>().mainTexture as Texture2D;

		Color[] pc = tex.GetPixels();
		float total_x = 0;
		float total_y = 0;
		float total = 0;
		for (int i = 0; i < tex.height; i++)
		{
			for (int j = 0; j < tex.width; j++)
			{
				float pcp = pc[i * tex.width + j].a;
				total_x = total_x + pcp * j;
				total_y = total_y + pcp * i;
				total = total + pcp;
			}
		}
		float position_x = total_x / total;
		float position_y = total_y / total;
		Debug.Log(string.Format("{0} {1}", position_x, position_y));
		return new Vector2(position_x - tex.width / 2, position_y - tex.height / 2);
	}

	/// <summary>
	/// Samples a step×step grid and, for each opaque sample, grows a ring of eight neighbours until
	/// one is transparent. The sample with the widest ring is a point deep inside the shape.
	/// </summary>
	public Vector2 CenterPosition1()
	{
		Texture2D tex = GetComponent<RawImage>().mainTexture as Texture2D;

		Color[] colors = tex.GetPixels();
		List<List<Color>> lists = new List<List<Color>>();
		List<Color> temp = new List<Color>();
		// Each row buffer holds tex.height entries while tex.width are copied in, so width must
		// not exceed height.
		for (int i = 0; i < tex.height; i++)
		{
			temp.Add(Color.white);
		}
		for (int i = 0; i < tex.height; i++)
		{
			Color[] cs = temp.ToArray();
			Array.Copy(colors, i * tex.width, cs, 0, tex.width);
			lists.Add(cs.ToList());
		}
		// Integer division: width 1024 with step 256 gives 4. A width below step samples every
		// pixel instead.
		if (tex.width < step) step = tex.width;
		perStepLength = Mathf.FloorToInt(tex.width / step);
		List<Vector3> temps = new List<Vector3>();
		for (int i = 0; i < step; i++)
		{
			temps.Add(new Vector3());
		}
		List<Vector3[]> temps2 = new List<Vector3[]>();
		for (int i = 0; i < step; i++)
		{
			temps2.Add(temps.ToArray());
		}
		sampleCenterPoint = temps2.ToArray();
		temps = new List<Vector3>();
		for (int i = 0; i < step; i++)
		{
			temps.Add(new Vector3());
		}
		temps2 = new List<Vector3[]>();
		for (int i = 0; i < step; i++)
		{
			temps2.Add(temps.ToArray());
		}
		sampleCenterPointMaxR = temps2.ToArray();

		for (int i = 0; i < step; i++)
		{
			for (int j = 0; j < step; j++)
			{
				if (lists[i * perStepLength][j * perStepLength].a > 0)
				{
					sampleCenterPoint[i][j] = new Vector3(j, i, 1);
				}
				else
				{
					sampleCenterPoint[i][j] = new Vector3(j, i, 0);
				}
			}
		}
		for (int i = 0; i < step; i++)
		{
			for (int j = 0; j < step; j++)
			{
				int pixels = 1;
				if (sampleCenterPoint[i][j].z > 0)
				{
					// The alpha product is zero as soon as any of the eight neighbours is
					// transparent, which ends the growth; so does a ring reaching the grid's edge.
					while (true)
					{
						if (i < pixels || j < pixels || i + pixels >= step || j + pixels >= step) break;
						Vector3 f1 = sampleCenterPoint[i][j] + Vector3.up * pixels;
						Vector3 f2 = sampleCenterPoint[i][j] + Vector3.down * pixels;
						Vector3 f3 = sampleCenterPoint[i][j] + Vector3.left * pixels;
						Vector3 f4 = sampleCenterPoint[i][j] + Vector3.right * pixels;
						Vector3 f5 = sampleCenterPoint[i][j] + Vector3.one * pixels;
						Vector3 f6 = sampleCenterPoint[i][j] + new Vector3(-1, 1, 0) * pixels;
						Vector3 f7 = sampleCenterPoint[i][j] + new Vector3(-1, -1, 0) * pixels;
						Vector3 f8 = sampleCenterPoint[i][j] + new Vector3(1, -1, 0) * pixels;

						float panduan = lists[(int)f1.y * perStepLength][(int)f1.x * perStepLength].a
							* lists[(int)f2.y * perStepLength][(int)f2.x * perStepLength].a
							* lists[(int)f3.y * perStepLength][(int)f3.x * perStepLength].a
							* lists[(int)f4.y * perStepLength][(int)f4.x * perStepLength].a
							* lists[(int)f5.y * perStepLength][(int)f5.x * perStepLength].a
							* lists[(int)f6.y * perStepLength][(int)f6.x * perStepLength].a
							* lists[(int)f7.y * perStepLength][(int)f7.x * perStepLength].a
							* lists[(int)f8.y * perStepLength][(int)f8.x * perStepLength].a;
						if (panduan <= 0)
						{
							break;
						}
						else
						{
							pixels++;
							// This grid is indexed [j][i]. z holds the ring count after the
							// increment, so an untouched cell keeps 0.
							sampleCenterPointMaxR[j][i] = new Vector3(j, i, pixels);
						}
					}
				}
			}
		}
		Vector3 max = Vector3.zero;

		// Strict > keeps the first maximum found on ties.
		sampleCenterPointMaxR.ToList().ForEach(a => a.ToList().ForEach(v =>
		{
			if (v.z > max.z)
			{
				max = v;
			}
		}));
		Debug.Log(string.Format("{0} {1}", max.x, max.y));
		// The flag and the return value are in pixels (sample index × perStepLength). Example:
		// max (100,120), perStepLength 4, width 1024 gives (-112,-32).
		Vector2 center = new Vector2(max.x * perStepLength - tex.width / 2, max.y * perStepLength - tex.width / 2);
		flag.GetComponent<RectTransform>().anchoredPosition = center;
		return center;
	}
}
