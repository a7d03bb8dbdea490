using System.Collections.Generic;
using UnityEngine;

namespace TelvaBex {
	/**
	* @brief IMGUIの最上位に立って、IMGUI以下で効率良くレンダリングを
	* するようにするクラス
	*/
	public class IMGUIWindowOwner : SingletonMonoBehaviour<IMGUIWindowOwner> {
		// その他
		// ports the screen scale.
		[ SerializeField ] bool isAdjustScale = true;
		// ported the added entries.
		List< Entry > entries = new List< Entry >();
		// the screen has its original size.
		[ SerializeField ] Vector2 guiScreenSize = new Vector2( 1600, 900 );
		// screen size of your device.
		[ SerializeField ] Vector2 screenSize = Vector2.zero;
		// screen scale
		[ SerializeField ] Vector2 screenScale = Vector2.one;
		// flag - showing the windows or not.
		private bool visibleWindows = false;

		/**
		* @property IsVisibleWindows
		* @access public getter / setter
		* @brief ウインドウを可視化する
		*/
		public bool IsVisibleWindows {
			get { return visibleWindows; }
			set { visibleWindows = value; }
		}
		// ウィンドウが開いているかどうか.
		public bool VisibleWindows{
			get { return visibleWindows; }
			set { visibleWindows = value; }
		}

		/**
		* @fn EnableCustomGUISkin
		* @brief change the size of GUI.
		*/
		static public void EnableCustomGUISkin(){
			// Sets the shared GUI.skin, so every IMGUI caller drawing after this sees these font
			// sizes too.
			GUI.skin.box.fontSize			= 40;
			GUI.skin.button.fontSize		= 40;
			GUI.skin.toggle.fontSize		= 40;
			GUI.skin.label.fontSize			= 40;
			GUI.skin.window.fontSize		= 20;
		}

		/**
		* @property GuiScreenSize
		* @access public
		* @brief the width and height of GUI screen.
		*/
		public Vector2 GuiScreenSize {
			get	{
				return guiScreenSize;
			}
		}

		/**
		* @property IsEnabled
		* @access private
		* @brief デバッグビルドの場合のみtrueになる
		*/
		private bool IsEnabled {
			get	{
				// デバッグビルド以外では使用しない.
				if( !Debug.isDebugBuild ) {
					return false;
				}
				return true;
			}
		}


		/// <summary>
		/// Runs for every IMGUI event, not once per frame; does nothing outside debug builds, so
		/// release builds never draw the windows.
		/// </summary>
		void OnGUI() {
			if( !IsEnabled ) {
				return;
			}
			if(visibleWindows == true) { 
				BeginDrawGUI();
				for( int i = 0; i < entries.Count; ++i ) {
					var entry = entries[ i ];
					if( entry.visible ) {
						// The list index is the window ID, matching what AddEntry returned.
						// GUILayout.Window returns the rect after the user drags it, so it is
						// stored back to keep the position.
						entry.rect = GUILayout.Window( 
							i, entry.rect, entry.func,
							entry.name );
					}
				}
				// Must run after the windows so the scale matrix from BeginDrawGUI does not carry
				// into later GUI drawing.
				EndDrawGUI();
			}
		}

		/**
		* @fn BeginDrawGUI
		* @access private
		* @brief 現在の変換行列を退避し、新しい変換行列を設定する
		*
		*/
		private void BeginDrawGUI(){
			// get the size of screen of your device.
			screenSize = new Vector2(
				Screen.width, Screen.height );
			// calc. the scale of the screen of your device.
			screenScale = isAdjustScale ?
				new Vector2( screenSize.x / guiScreenSize.x,
					screenSize.y / guiScreenSize.y ) : Vector2.one;
			// set the matrix for the screen with scale.
			GUIUtility.ScaleAroundPivot( screenScale, Vector2.zero );
			// change the skin.
			EnableCustomGUISkin();
		}

		/**
		* @fn EndDrawGUI
		* @access private
		* @brief 現在設定されている変換行列に、恒等行列を設定する
		*
		*/
		private void EndDrawGUI() {
			GUI.matrix = Matrix4x4.identity;
		}


		/**
		* @fn AddEntry
		* @access public
		* @return the window ID of the added entry
		* @param entry
		* @brief add the entries.
		*/
		public int AddEntry( Entry entry ) {
			entries.Add( entry );
			// IDs stay valid only because entries are never removed; a removal would shift every
			// later index.
			return entries.Count - 1;
		}

		/**
		* @fn GetEntry
		* @access public
		* @return the entry of window.
		* @param windowID
		* @brief get the window corresponding to the window ID.
		*/
		public Entry GetEntry( int windowID ) {
			// Throws ArgumentOutOfRangeException for an ID never returned by AddEntry.
			return entries[ windowID ];
		}


		/**
		* @class Entry
		* @brief ウィンドウエントリークラス
		*/
		public class Entry {
			public Rect rect;
			public GUI.WindowFunction func;
			public string name = string.Empty;
			public bool visible = true;

			public Entry( 	Rect	rect, 
							string	name, 
							GUI.WindowFunction	func )
			{
				this.rect	= rect;
				this.name	= name;
				this.func	= func;
			}
		}
	}
}
