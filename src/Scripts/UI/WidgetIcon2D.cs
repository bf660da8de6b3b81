/*
 * Wraps an NGUI UISprite or UITexture on the same GameObject. It swaps the widget's sprite or
 * texture and scales the widget to fit optional maximum width and height. validate finds and
 * caches the widget on first use. Every call to validate also pushes the current image to an
 * optional silhouette icon, and the silhouette receives every change and the same size limits.
 * Most public members call validate first and do nothing when neither widget is present.
 */
using UnityEngine;



public class WidgetIcon2D : MonoBehaviour
{
	
	
	//////////////////////////////////////////////////////////////////////////
	//
	// Hooks
	// 	
	/////////////////////////////////////////////////////////////////////////
	
	public UISprite Sprite
	{
		get
		{
			validate();
			return m_sprite;
		}
	}
	
	public UITexture Texture
	{
		get
		{
			validate();
			return m_texture;
		}
	}
	
	public int MaxWidth
	{
		get { return m_max_width; }
		set
		{
			m_max_width = value;
			clamp_size();
		}
	}
	
	public int MaxHeight
	{
		get { return m_max_height; }
		set
		{
			m_max_height = value;
			clamp_size();
		}
	}
	
	public Transform Center
	{
		get
		{
			if (m_center == null)
			{
				m_center = GameHelperCD.add_child<Transform>(this, "Center");
			}
			
			// The Center child is created only once but is moved to the sprite's local centre on
			// every read.
			m_center.transform.localPosition = UIHelper.local_center(Sprite);
			return m_center;
		}
	}
	
	//////////////////////////////////////////////////////////////////////////
	//
	// Methods
	// 	
	/////////////////////////////////////////////////////////////////////////
	
	public void change_sprite( string sprite_name, UIAtlas atlas = null )
	{
		if ( string.IsNullOrEmpty(sprite_name) )
			return;
		
		if ( !validate() )
			return;
		
		if ( atlas != null )
		{
			m_sprite.atlas = atlas;
		}
		
		NGUITools.SetActive(gameObject, true);
		m_sprite.spriteName = sprite_name;
		
		clamp_size();
		
		if ( m_silhouette != null )
		{
			m_silhouette.change_sprite( sprite_name, atlas );
		}
	}
	
	public void change_texture( string texture_name )
	{
		if ( !validate() )
			return;
		
		NGUITools.SetActive(gameObject, true);
		// Resources.Load returns null for a missing path, which leaves the texture empty.
		m_texture.mainTexture = (Resources.Load(texture_name, typeof(Texture2D)) as Texture2D);
		
		clamp_size();
		
		if ( m_silhouette != null )
		{
			m_silhouette.change_texture( m_texture );
		}
	}
	
	public void change_texture( UITexture texture )
	{
		if ( texture == null )
			return;
		
		if ( !validate() )
			return;
		
		NGUITools.SetActive(gameObject, true);
		m_texture.mainTexture = texture.mainTexture;
		
		clamp_size();
		
		if ( m_silhouette != null )
		{
			m_silhouette.change_texture( texture );
		}
	}
	
	public void unload_texture()
	{
		if ( m_texture == null )
			return;
		
		Texture curr_tex = m_texture.mainTexture;
		m_texture.mainTexture = null;
		// The texture is detached first, so the widget holds no reference to the unloaded asset.
		Resources.UnloadAsset(curr_tex);
	}
	
	public void clamp_size()
	{
		if ( !validate() )
			return;
		
		m_basic_sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		// Resetting to pixel-perfect size first makes every clamp start from the native image
		// size, so repeated calls do not shrink the widget further.
		m_basic_sprite.MakePixelPerfect();
		
		float constraint_modifier = 1f;
		
		if ( m_max_width > 0 )
		{
			constraint_modifier = ((float)m_max_width / (float)m_basic_sprite.width);
		}
		if ( m_max_height > 0 )
		{
			// The smaller ratio wins: a native 200x100 image with limits 100 and 80 gets min(0.5,
			// 0.8) = 0.5 and becomes 100x50. With no width limit the width term is float.MaxValue,
			// so only the height ratio applies.
			constraint_modifier = Mathf.Min(m_max_width <= 0 ? float.MaxValue : constraint_modifier, ((float)m_max_height / (float)m_basic_sprite.height));
		}
		
		if ( m_clamp_scale )
		{
			// Capping the factor at 1 means images are only shrunk: a 50x50 image with limit 100
			// keeps factor 1 instead of 2.
			constraint_modifier = Mathf.Clamp01(constraint_modifier);
		}
		
		m_basic_sprite.width = Mathf.FloorToInt(m_basic_sprite.width * constraint_modifier);
		m_basic_sprite.height = Mathf.FloorToInt(m_basic_sprite.height * constraint_modifier);
		
		if ( m_silhouette != null )
		{
			m_silhouette.MaxWidth = m_max_width;
			m_silhouette.MaxHeight = m_max_height;
		}
	}
	
	
	//////////////////////////////////////////////////////////////////////////
	//
	// Internals
	// 	
	/////////////////////////////////////////////////////////////////////////
	
	private bool validate()
	{
		if ( m_basic_sprite == null )
		{
			if ( m_sprite == null )
			{
				m_sprite = GetComponent<UISprite>();
			}
			if ( m_sprite != null )
			{
				m_sprite.type = UIBasicSprite.Type.Simple;
				m_basic_sprite = m_sprite;
			}
			
			if ( m_texture == null )
			{
				m_texture = GetComponent<UITexture>();
			}
			if ( m_texture != null )
			{
				// When both widgets exist, the texture becomes the sized widget, although
				// change_sprite still edits the sprite.
				m_basic_sprite = m_texture;
			}
		}
		
		// A silhouette that points to this same GameObject is dropped, because forwarding changes
		// to itself would recurse through validate.
		if ( m_silhouette != null && m_silhouette.gameObject == gameObject )
		{
			m_silhouette = null;
		}
		
		if ( m_silhouette != null )
		{
			if ( m_sprite != null )
			{
				m_silhouette.change_sprite( m_sprite.spriteName, null );
			}
			else
			{
				m_silhouette.change_texture( m_texture );
			}
		}
		
		return (m_basic_sprite != null);
	}
	
	
	[SerializeField]
	[HideInInspector]
	private UISprite m_sprite;

	[SerializeField]
	[HideInInspector]
	private UITexture m_texture;
	
	[SerializeField]
	private WidgetIcon2D m_silhouette;
	
	[SerializeField]
	private int m_max_width;
	
	[SerializeField]
	private int m_max_height;
	
	[SerializeField]
	private bool m_clamp_scale;
	
	private UIBasicSprite m_basic_sprite;
	
	private Transform m_center;
}
