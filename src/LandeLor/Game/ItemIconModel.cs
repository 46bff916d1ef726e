/*
 * Shows an icon either as an instantiated prefab or as a textured quad drawn directly. For the
 * quad, Start builds a four-vertex mesh and a material. Update then polls the icon or texture
 * manager until UV data for the set item type and id exists, converts that data to mesh UVs,
 * rebuilds the vertex positions from the scale, and pushes the arrays to the mesh. OnRenderObject
 * draws the quad when the current camera renders this layer. Both kinds can turn to follow a
 * billboard camera.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor.Game
{
	public class ItemIconModel : MonoBehaviour
	{
		[SerializeField]
		private Material m_material;
		private Mesh m_mesh;
		private Vector3[] m_meshPosArray;
		private Vector2[] m_meshUVArray;
		private Color[] m_meshColArray;
		private int[] m_meshIndexArray;
		private GameObject m_billboardCamera;

		private int m_itemType = -1;
		private int m_itemId = -1;
		private float m_size = 1.0f;
		private TexUVData m_texUVData;
		private TexUVList m_texUVList;
		private bool m_isModel = false;
		private bool m_bUpdateMesh = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="LandeLor.Game.ItemIconModel"/> class.
		/// </summary>
		private ItemIconModel()
		{
		}

		/// <summary>
		/// Prefab form: the scale is applied uniformly and m_isModel is set, so the quad code never
		/// runs and IsLoaded is always true.
		/// </summary>
		public static ItemIconModel Create(GameObject prefab, Vector3 pos, Quaternion rot, float scale = 1f)
		{
			GameObject instance = Object.Instantiate(prefab, pos, rot) as GameObject;
			if (null != instance)
			{
				instance.transform.localScale = new Vector3(scale, scale, scale);
				ItemIconModel model = instance.AddComponent<ItemIconModel>();
				model.m_isModel = true;
				return model;
			}
			return null;
		}

		/// <summary>
		/// Quad form: the z scale stays 1, and the quad's size comes from the x and y scale through
		/// UpdateSize.
		/// </summary>
		public static ItemIconModel Create(Vector3 pos, Quaternion rot, float size = 1f)
		{
			GameObject obj = new GameObject("ItemIconModel");
			if (null != obj)
			{
				obj.transform.position = pos;
				obj.transform.rotation = rot;
				obj.transform.localScale = new Vector3(size, size, 1f);
				ItemIconModel model = obj.AddComponent<ItemIconModel>();
				model.m_isModel = false;
				return model;
			}
			return null;
		}

		public void SetBillBoard(GameObject targetCamera)
		{
			m_billboardCamera = targetCamera;
		}

		public void SetSize(float size)
		{
			if (m_isModel)
			{
				transform.localScale = new Vector3(size, size, size);
			}
			else
			{
				transform.localScale = new Vector3(size, size, size);
				UpdateSize();
			}
		}

		public void SetLayer(int layer)
		{
			gameObject.layer = layer;
		}

		public bool IsLoaded()
		{
			if (m_isModel) return true;
			// The quad counts as loaded only once both the entry and its list are set. SetItemId
			// clears them, which restarts polling in Update.
			return (m_texUVData != null && m_texUVList != null);
		}

		public bool IsModel
		{
			get{ return m_isModel; }
		}

		/// <summary>
		/// This function is called after the object is enabled and when the execution state of the script is set to Enabled.
		/// </summary>
		private void Start()
		{
			if(!m_isModel)
			{
				Shader shader = Shader.Find("Custom/vertexcolor_blend_noZtest_noZwrite");
				m_material = new Material(shader);
				InitIconMesh();
			}
		}

		/// <summary>
		/// This function is called once per frame.
		/// </summary>
		private void Update()
		{
			// テクスチャチェック
			if(!m_isModel)
			{
				// Polling stops once IsLoaded is true. A type or id below 0 means nothing has been
				// set yet.
				if (!IsLoaded() && m_itemType >= 0 && m_itemId >= 0)
				{
					switch (m_itemType)
					{
					case (int)GameSceneBase.eCharaKind.Monster:
					{
						TexUVList ashiato = IconTextureManager.Instance.GetIconTexList(m_itemId);
						if (ashiato != null)
						{
							m_texUVData = ashiato.GetUVData("face_" + (m_itemId % 10000).ToString("D4"));
							m_texUVList = ashiato;
							UpdateTexture();
						}
					}
						break;

					case 2:
					case 3:
					{
						// Types 2 and 3 resolve through DlTextureManager's key lookup. Both fields
						// stay null until that key is registered, so the check repeats on the next
						// frame.
						stTexUVInfo uv = DlTextureManager.Instance.GetItemUVInfo(m_itemType, m_itemId);
						if (uv.UVData != null && uv.UVList != null)
						{
							m_texUVData = uv.UVData;
							m_texUVList = uv.UVList;
							UpdateTexture();
						}
					}
						break;
					}
				}

				// Positions are recomputed every frame so changes to the lossy scale are picked
				// up. This also forces a mesh upload every frame.
				if (!m_isModel)
				{
					UpdateSize();
					m_bUpdateMesh = true;
				}

				if (m_bUpdateMesh)
				{
					m_mesh.Clear();
					m_mesh.vertices = m_meshPosArray;
					m_mesh.colors = m_meshColArray;
					m_mesh.uv = m_meshUVArray;
					m_mesh.triangles = m_meshIndexArray;
					m_bUpdateMesh = false;
				}
			}

			if (m_billboardCamera != null)
			{
				// Gets the camera's forward direction in world space and aims the icon at the
				// point behind itself, so its forward axis runs opposite the camera's forward. The
				// quad stays parallel to the view plane rather than pointing at the camera's
				// position.
				Vector3 vCamDirection = m_billboardCamera.transform.localToWorldMatrix.MultiplyVector(new Vector3(0f, 0f, 1f));
				transform.LookAt(transform.position - vCamDirection);
			}
		}

		private void OnRenderObject()
		{
			// Checks the current camera's culling mask against this object's layer, because
			// DrawMeshNow draws immediately without that filtering.
			if (!m_isModel && IsLoaded() &&
				0 != (Camera.current.cullingMask & (1 << gameObject.layer)))
			{
				m_material.SetPass(0);
				Graphics.DrawMeshNow(m_mesh, transform.position, transform.rotation);
			}
		}

		public void SetItemId(int itemType, int itemId)
		{
			if (m_itemType != itemType || m_itemId != itemId)
			{
				m_itemType = itemType;
				m_itemId = itemId;
				m_texUVData = null;
				m_texUVList = null;
			}
		}

		public void SetTexture(TexUVData texUVData, TexUVList texUVList)
		{
			m_texUVData = texUVData;
			m_texUVList = texUVList;
			if (m_texUVData != null && m_texUVList != null)
			{
				UpdateTexture();
			}
		}

		private void UpdateTexture()
		{
			m_material.SetTexture("_MainTex", m_texUVList.Tex);
			if (m_texUVData != null && m_texUVList != null)
			{
				float u = 0f;
				float v = 1f;
				float width = 1f;
				float height = 0f;
				bool isTexList = false;
				if ((null != m_texUVList.Tex) && (m_texUVList.Tex.width > 0) && m_texUVList.Tex.height > 0)
				{
					isTexList = true;
				}
				if (isTexList)
				{
					// Converts the normalized rectangle to pixels in the list's size, insets it by
					// half a pixel, then divides by the real texture size. The variables width and
					// height end up holding the right and bottom edges. Example: u 0.25 and width
					// 0.25 with list and texture width 256 give texU 64.5, left edge 0.252,
					// texWidth 63.5 and right edge 0.5.
					float texU = m_texUVData.u * m_texUVList.width + 0.5f;
					float texV = m_texUVData.v * m_texUVList.height + 0.5f;
					float texWidth = m_texUVData.width * m_texUVList.width - 0.5f;
					float texHeight = m_texUVData.height * m_texUVList.height - 0.5f;
					u = texU / m_texUVList.Tex.width;
					v = 1f - (texV / m_texUVList.Tex.height);
					width = (texU + texWidth) / m_texUVList.Tex.width;
					height = 1f - ((texV + texHeight) / m_texUVList.Tex.height);
				}
				else
				{
					// Without a usable texture size, the normalized values are used as they are,
					// with the same v flip.
					u = m_texUVData.u;
					v = 1f - m_texUVData.v;
					width = m_texUVData.u + m_texUVData.width;
					height = 1f - (m_texUVData.v + m_texUVData.height);
				}

				// Vertices 0 and 1 take the top v and 2 and 3 the bottom. Vertices 0 and 2 take
				// the left u, while UpdateSize places them at +x.
				m_meshUVArray[0].Set(u, v);
				m_meshUVArray[1].Set(width, v);
				m_meshUVArray[2].Set(u, height);
				m_meshUVArray[3].Set(width, height);
				m_bUpdateMesh = true;
			}
		}

		private void UpdateSize()
		{
			// Half the size times the world scale gives the corners, e.g. m_size 1 with lossy
			// scale 2 puts them at ±1. DrawMeshNow receives only position and rotation, so scale
			// reaches the quad through these values alone.
			float x = (m_size * 0.5f) * transform.lossyScale.x;
			float y = (m_size * 0.5f) * transform.lossyScale.y;
			m_meshPosArray[0].Set(x, y, 0f);
			m_meshPosArray[1].Set(-x, y, 0f);
			m_meshPosArray[2].Set(x, -y, 0f);
			m_meshPosArray[3].Set(-x, -y, 0f);
			m_bUpdateMesh = true;

		}

		private void InitIconMesh()
		{
			m_meshPosArray = new Vector3[4];
			UpdateSize();
			m_meshUVArray = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
			m_meshColArray = new Color[] { new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f) };
			// Two triangles, 0-1-2 and 2-1-3, cover the quad.
			m_meshIndexArray = new int[] { 0, 1, 2, 2, 1, 3 };
			m_mesh = new Mesh();
		}
	}
}
