/*
 * Runs one interactive scene: a ring-shaped tunnel around the origin, built from clsTorusBump
 * pieces, with five door segments on its outer wall and one IDemo behind each door. LoadContent
 * hands five delegates to clsLoader. The textures, effects and geometry those delegates set stay
 * null until they have run, and Update and Draw use them directly. Each Update reads the collision
 * lines recorded by the shared clsQuakeCam; a line tagged "doorN" starts a clsTotalCam animation,
 * switches music through clsVolumeChooser and opens that door in clsScreen1Doors. Draw pushes the
 * shared projection, view and light values into the four effects and then renders each piece,
 * rebuilding the door geometry every frame from the current door state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Qualetix;
using Galvaria;
using _valriZo;
using DemoScreensinc;

namespace ModelTest
{
	class clsScreen1
	{
		[System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern uint MessageBox(IntPtr hWnd, String text, String caption, uint type);

		/// <summary>
		/// Filled in the last loader step; its mainnode tree is searched there for mesh nodes.
		/// </summary>
		private cls3DSParser parser = new cls3DSParser();

		private Microsoft.Xna.Framework.Input.KeyboardState prevKeyboardState = Keyboard.GetState();

		private Texture2D t2dMain;
		private Texture2D t2dBackground;
		private Texture2D t2dHalVloer;
		private Texture2D t2dHalZijde;
		private Texture2D t2dHalZijde1;
		private Texture2D t2dHalZijde2;
		private Texture2D t2dHalZijde2Bump;
		private Texture2D t2dHalZijde3;
		private Texture2D t2dHalZijde3Bump;
		private Texture2D t2dHalZijde4;
		private Texture2D t2dHalZijde4Bump;
		private Texture2D t2dHalLampenBoven;
		private Texture2D t2dHalLampenBovenBump;
		private Texture2D t2dHalLampenBovenAdd;
		
		private Texture2D t2dBump;
		private Texture2D t2dPureBlack;
		private Texture2D t2dRespawn;
		private Texture2D t2dWhite;

		private Effect effectPhongShading;
		private Effect effectBumpMapping;
		private Effect effectWervelwind;
		private Effect effectParticle;

		/// <summary>
		/// Holds only the first mesh node found that has a child of chunk type 0x4100; any later
		/// ones are ignored.
		/// </summary>
		private cls3DSObjectNodeToFlatObject object3DSObject;
		private clsTorusBump objectTunnelVloer;
		private clsTorusBump objectTunnelBinnenMuur;
		private clsTorusBump objectTunnelPlavond;
		private clsTorusBump objectTunnelBuitenMuur;
		/// <summary>
		/// This and objectDeurOpened are replaced on every Draw by genobjectDeuren, so values set
		/// on them do not persist between frames.
		/// </summary>
		private clsTorusBump objectDeurenClosed;
		private clsTorusBump objectDeurOpened;
		private clsTorus objectRespawn;
		private clsParticle objectParticle;

		private clsQuakeCam quakecam;
		private clsTotalCam totalcam;
		private clsVolumeChooser volumechooser;

		/// <summary>
		/// Grows by 0.004 per Update, and lightrot is derived from it, so the light keeps circling
		/// the ring.
		/// </summary>
		private float rotA = 3.01f;
		private float lightrot;
		/// <summary>
		/// Angular offset of the light behind rotA; O and L change it by 0.01 for every Update the
		/// key is held.
		/// </summary>
		private float lightdiff = 0.5f;
		private float lighty = 5f;
		private float rotB;
		private float respawnrotation;
		private clsScreen1Doors doors = new clsScreen1Doors();
		/// <summary>
		/// Falls by 0.01 per Update and is clamped at 0, while Draw passes at most 1 to the shader.
		/// Starting from 2, the shader sees a constant 1 for the first 100 updates and then a fade
		/// to 0 over the next 100.
		/// </summary>
		private float respawntransparancy = 2f;

		public Matrix projectionMatrix2;
		public Matrix viewMatrix;
		/// <summary>
		/// Set on the first Update whose total game time is nonzero; a zero reading leaves it at 0,
		/// so the next Update tries again.
		/// </summary>
		private double firstgametimeseconds = 0f;
		public clsLoader loader = new clsLoader();
		public Song sngMain;
		public Song sngDoor0, sngDoor1;

		/// <summary>
		/// One IDemo per tagged outer-wall segment, added in ring order, so index i belongs to door
		/// i; Update and Draw rely on this when they pass doors.DoorIsOpen(i).
		/// </summary>
		List<IDemo> lstPlayDemos = new List<IDemo>();

		/// <summary>
		/// Moves the shared camera to the centre of the "Start" segment before clsTotalCam wraps
		/// it.
		/// </summary>
		public clsScreen1( clsQuakeCam nquakecam, clsVolumeChooser nvolumechooser )
		{
			quakecam = nquakecam;
			quakecam.position = GenerateStartPos();
			totalcam = new clsTotalCam( quakecam );
			volumechooser = nvolumechooser;
		}

		public void Update( GameTime gameTime, GameWindow Window )
		{
			// Runs first, so the mode checks below see this frame's camera mode.
			totalcam.Update(Window);

			// LeftDoor is handled in a single Update: the mode goes back to Free, and clearing the
			// collided lines keeps the door loop below from seeing the same door line again this
			// frame.
			if ( totalcam.special_animating == TotalCamMode.LeftDoor )
			{
				doors.CloseDoor();
				totalcam.special_animating = TotalCamMode.Free;
				quakecam.ccwWhole.lstCollidedLines.Clear();
				quakecam.ResetMousePos( Window );
				Log.AppendLine( "TotalCam: Free + collision deleted" );
			}
			// This check runs on every Update, so the fade and music calls repeat for as long as
			// the mode stays set.
			if ( totalcam.special_animating == TotalCamMode.BeginQuitAnimation )
			{
				volumechooser.FadeOut( 100 );
				volumechooser.PlayMusicTimed( this.sngMain, 100 );
			}

			if ( this.firstgametimeseconds == 0 ) this.firstgametimeseconds = gameTime.TotalGameTime.TotalSeconds;

			string doortags;
			int doortagsint;
			// The text after the "door" prefix must parse as an integer, or Convert.ToInt32
			// throws. For example, tag "door1" gives 1, which selects sngDoor1.
			foreach ( Line l in quakecam.ccwWhole.lstCollidedLines )
			{
				if ( l.Tag != null )
				{
					doortags = (string)l.Tag;
					if ( doortags.StartsWith( "door" ) )
					{
						doortagsint = Convert.ToInt32( doortags.Substring( 4 ) );
						// The camera animation and the music change happen only when doors reports
						// the door as not wanted; OpenOnlyDoor runs in either case.
						if ( doors.DoorIsWanted( doortagsint ) == false )
						{
							totalcam.StartAnim( l, 100 );
							volumechooser.FadeOut( 200 );
							if ( doortagsint == 0 ) volumechooser.PlayMusicTimed( sngDoor0, 200 );
							if ( doortagsint == 1 ) volumechooser.PlayMusicTimed( sngDoor1, 200 );
							// Doors 2 to 4 have no song of their own, so null is passed.
							if ( doortagsint >= 2 ) volumechooser.PlayMusicTimed( null, 200 );
						}
						doors.OpenOnlyDoor( doortagsint );
					}
				}
			}

			// Keys are read as held, not as pressed, so each change repeats on every Update while
			// the key is down.
			KeyboardState keyboardState = Keyboard.GetState();
			if ( keyboardState.IsKeyDown( Keys.O ) )
			{
				lightdiff += 0.01f;
			}
			if ( keyboardState.IsKeyDown( Keys.L ) )
			{
				lightdiff += -0.01f;
			}
			if ( keyboardState.IsKeyDown( Keys.I ) )
			{
				lighty += 0.1f;
			}
			if ( keyboardState.IsKeyDown( Keys.K ) )
			{
				lighty += -0.1f;
			}
			// Restarts the respawn spin and its fade-out.
			if ( keyboardState.IsKeyDown( Keys.R ) )
			{
				respawnrotation = 0;
				respawntransparancy = 2;
			}
			prevKeyboardState = keyboardState;

			rotA += 0.0040f;
			// Example: after the first Update rotA is 3.014, and with lightdiff 0.5 lightrot
			// becomes -3.514.
			lightrot = -rotA - lightdiff;

			respawnrotation += 0.1f;

			respawntransparancy -= 0.01f;
			if ( respawntransparancy < 0 ) respawntransparancy = 0;
			// Runs before the demo loop, so each demo receives this frame's open state for its
			// door.
			doors.Update();

			int doori = 0;
			foreach ( IDemo d in lstPlayDemos )
			{
				d.Update( doors.DoorIsOpen( doori ) );
				doori++;
			}
		}

		public void Draw( GameTime gameTime, GraphicsDevice device, SpriteBatch spriteBatch, clsAspect aspect )
		{
			// The background is drawn first. SpriteBatch changes device states, so the depth and
			// blend states are set again afterwards before any 3D drawing.
			spriteBatch.Begin();
			spriteBatch.Draw( t2dBackground, aspect.recAspectedBackground, Color.White );
			spriteBatch.End();
			device.BlendState = BlendState.Opaque;

			// depthbuffers
			DepthStencilState depthbufferMain = new DepthStencilState()
			{
				DepthBufferEnable = true,
			};
			// Depth testing has to be on again for the tunnel pieces to hide each other correctly
			// after the sprite pass.
			device.DepthStencilState = depthbufferMain;

			// Replaces the Opaque state set just above, so every 3D draw below is alpha blended.
			device.BlendState = BlendState.AlphaBlend;

			// velden
			float viewingAspectRatio = (float)device.PresentationParameters.BackBufferWidth / device.PresentationParameters.BackBufferHeight;
			// 45-degree field of view, near plane 1, far plane 500, then scaled by
			// aspect.scaleValue.
			projectionMatrix2 = Matrix.CreatePerspectiveFieldOfView(
						 MathHelper.PiOver4, viewingAspectRatio, 1f,
						 500)
						 * Matrix.CreateScale( aspect.scaleValue );

			// The eye is the camera position and the target lies one look-at vector ahead of it,
			// with +Y as up.
			viewMatrix = Matrix.CreateLookAt(
					totalcam.CalcPosition(),
					totalcam.CalcPosition() + totalcam.CalcLookatPos(),
					new Vector3( 0, 1, 0 ) );

			// The light moves on a circle of radius 42 around the Y axis, which lies between the
			// inner wall radius of 35 and the outer wall radius of 50. Example: lightrot 0 gives
			// (42, lighty, 0).
			Vector3 lightpos = new Vector3( (float)Math.Cos( lightrot ) * 42f, lighty, (float)Math.Sin( lightrot ) * 42f );
			// The translation of this product is the light position in view space; it is sent to
			// the shaders as xLightPosMulView.
			Matrix worldViewMatrix = Matrix.Identity * Matrix.CreateTranslation(lightpos) * viewMatrix;	// bij effectPhongShading
			Vector3 lightPosMulView = worldViewMatrix.Translation;

			// The demos get their matrices passed in directly, so they render before the shared
			// effect parameters below are updated.
			int doori = 0;
			foreach ( IDemo d in lstPlayDemos )
			{
				d.Render( device, aspect, projectionMatrix2, viewMatrix, doors.DoorIsOpen(doori), this.volumechooser );
				doori++;
			}

			// These effect objects are shared with the tunnel, door, respawn and particle objects,
			// which read the values set here when they render.
			effectPhongShading.Parameters["xLightPos"].SetValue( lightpos );
			effectPhongShading.Parameters["xLightPosMulView"].SetValue( lightPosMulView );
			effectPhongShading.Parameters["lightmode"].SetValue( 1 );
			effectBumpMapping.Parameters["xLightPos"].SetValue( lightpos );
			effectBumpMapping.Parameters["xLightPosMulView"].SetValue( lightPosMulView );
			effectBumpMapping.Parameters["lightmode"].SetValue( 1 );
			effectPhongShading.Parameters["xProjection"].SetValue( projectionMatrix2 );
			effectPhongShading.Parameters["xView"].SetValue( viewMatrix );
			effectBumpMapping.Parameters["xProjection"].SetValue( projectionMatrix2 );
			effectBumpMapping.Parameters["xView"].SetValue( viewMatrix );
			effectWervelwind.Parameters["xProjection"].SetValue( projectionMatrix2 );
			effectWervelwind.Parameters["xView"].SetValue( viewMatrix );
			effectParticle.Parameters["xProjection"].SetValue( projectionMatrix2 );
			effectParticle.Parameters["xView"].SetValue( viewMatrix );

			// 3ds
			Matrix world2 = Matrix.CreateScale( 2, 2, 2 ) * Matrix.CreateRotationX( MathHelper.Pi * 1.5f ) * Matrix.CreateTranslation( 46, 4f, 0 );
			effectPhongShading.Parameters["xWorld"].SetValue( world2 );
			effectPhongShading.Parameters["xTexture"].SetValue( t2dWhite );
			effectPhongShading.CurrentTechnique = effectPhongShading.Techniques["Technique1"];
			foreach ( EffectPass pass in effectPhongShading.CurrentTechnique.Passes )
			{
				pass.Apply();

				device.Indices = object3DSObject.myIndexBuffer4;
				device.SetVertexBuffer( object3DSObject.myVertexBuffer4 );
				// The primitive count is the index count divided by 3 because the buffer holds a
				// triangle list.
				device.DrawIndexedPrimitives( PrimitiveType.TriangleList, 0, 0, object3DSObject.vertices4.Length, 0, object3DSObject.indices4.Length / 3 );
			}

			// tunnelvloer
			objectTunnelVloer.Render( device, Matrix.Identity );
			objectTunnelBinnenMuur.Render( device, Matrix.Identity );
			objectTunnelPlavond.Render( device, Matrix.Identity );

			// hieronder deuren
			this.genobjectDeuren( device );
			// Both door objects were just rebuilt from doors.doorid and doors.doorheight.
			this.objectDeurOpened.Render( device, Matrix.Identity );
			this.objectDeurenClosed.Render( device, Matrix.Identity );

			objectTunnelBuitenMuur.Render( device, Matrix.Identity );

			// Clamps the fading value to at most 1 before it reaches the shader.
			effectWervelwind.Parameters["xTransparent"].SetValue(Math.Min(respawntransparancy,1f));
			// Spins by respawnrotation around Y and sits 3 units above the start position, which
			// is recomputed on every call.
			objectRespawn.Render( device, Matrix.CreateRotationY( respawnrotation ) * Matrix.CreateTranslation( this.GenerateStartPos() + new Vector3( 0f, 3f, 0 ) ) );

			{
				// The particle object is rendered with a fixed height value of 4.
				float gentime = 4f;
				objectParticle.Render( device, new Vector3( 0, gentime, 0 ) );
			}
		}
		/// <summary>
		/// Creates 20 collision segments on a circle of radius 50 and creates and initialises one
		/// IDemo for each tagged segment.
		/// </summary>
		private void genwallsOuter( Microsoft.Xna.Framework.Content.ContentManager Content, GraphicsDevice device )
		{
			int lines = 20;
			// The tags sit at indices 3, 7, 11, 15 and 19, so the door numbers rise with i and
			// each demo is added at the list index matching its door number.
			string[] doors = { "", "", "", "door0", "", "", "", "door1", "", "", "", "door2", "", "", "", "door3", "", "", "", "door4" };
			Vector3 startvector = new Vector3( -50, 0, 0 );
			for ( int i = 0; i < lines; i++ )
			{
				// Example: i = 3 covers angles from 0.3π to 0.4π, the arc tagged door0.
				float startradians = MathHelper.TwoPi * i / lines;
				float endradians = MathHelper.TwoPi * (i + 1) / lines;
				Vector3 p = startvector.Vector3RotateY( startradians );
				Vector3 p2 = startvector.Vector3RotateY( endradians );
				{
					// door0 gets clsDemoScreen1 and door1 gets clsDemoScreen3; every other
					// non-empty tag gets clsDemoScreen.
					if ( doors[i] == "door0" )
					{
						IDemo d = new clsDemoScreen1();
						d.Init( p, p2, Content, device );
						lstPlayDemos.Add( d );
					}
					else
						if ( doors[i] == "door1" )
						{
							IDemo d = new clsDemoScreen3();
							d.Init( p, p2, Content, device );
							lstPlayDemos.Add( d );
						}
						else
							if ( doors[i] != "" )
							{
								IDemo d = new clsDemoScreen();
								d.Init( p, p2, Content, device );
								lstPlayDemos.Add( d );
							}
					// Each segment becomes a wall line in the XZ plane. Untagged segments get a
					// null tag, so the Tag check in Update skips them.
					quakecam.lcLines.lstLines.Add( new Line( p.X, p.Z, p2.X, p2.Z, "red", LineMode.wall, doors[i] == "" ? null : doors[i] ) );
				}
			}
		}

		/// <summary>
		/// The same 20-segment circle at radius 35, untagged, so collision lines bound both sides
		/// of the ring.
		/// </summary>
		private void genwallsInner()
		{
			int lines = 20;
			Vector3 startvector = new Vector3( -35, 0, 0 );
			for ( int i = 0; i < lines; i++ )
			{
				float startradians = MathHelper.TwoPi * i / lines;
				float endradians = MathHelper.TwoPi * (i + 1) / lines;
				Vector3 p = startvector.Vector3RotateY( startradians );
				Vector3 p2 = startvector.Vector3RotateY( endradians );
				quakecam.lcLines.lstLines.Add( new Line( p.X, p.Z, p2.X, p2.Z, "red", LineMode.wall ) );
			}
		}

		/// <summary>
		/// Builds a temporary clsTorusBump with a null device across the floor span from radius 50
		/// to 35, finds the part named "Start", and returns the average of its four corners. The
		/// list holds 20 entries, matching the segment count passed in.
		/// </summary>
		public Vector3 GenerateStartPos()
		{
			List<TORUSBUMPPART> lstparts = new List<TORUSBUMPPART>();
			// 254/1024 is about 0.248, just under the 0.25 step between the offsets used below.
			float widthpart = 254f / 1024f;
			float heightpart = 254f / 1024f;
			TORUSBUMPPART tcorr = new TORUSBUMPPART( true, "", 0, 0, widthpart, heightpart );
			TORUSBUMPPART tcorr10 = new TORUSBUMPPART( true, "", 0, 0.25f, widthpart, heightpart );
			TORUSBUMPPART tcorr100 = new TORUSBUMPPART( true, "", 0, 0.5f, widthpart, heightpart );
			TORUSBUMPPART tcorr11 = new TORUSBUMPPART( true, "Start", 0, 0.75f, widthpart, heightpart );
			TORUSBUMPPART tcorr12 = new TORUSBUMPPART( true, "Door transparant 0", 0.5f, 0.75f, widthpart, heightpart );
			TORUSBUMPPART tcorr13 = new TORUSBUMPPART( true, "Door transparant 1", 0.5f, 0.75f, widthpart, heightpart );
			TORUSBUMPPART tcorr14 = new TORUSBUMPPART( true, "Door transparant 2", 0.5f, 0.75f, widthpart, heightpart );
			TORUSBUMPPART tcorr15 = new TORUSBUMPPART( true, "Door transparant 3", 0.5f, 0.75f, widthpart, heightpart );
			TORUSBUMPPART tcorr16 = new TORUSBUMPPART( true, "Door transparant 4", 0.5f, 0.75f, widthpart, heightpart );
			lstparts.Add( tcorr );
			lstparts.Add( tcorr11 );
			lstparts.Add( tcorr100 );
			lstparts.Add( tcorr12 );
			lstparts.Add( tcorr );
			lstparts.Add( tcorr10 );
			lstparts.Add( tcorr100 );
			lstparts.Add( tcorr13 );
			lstparts.Add( tcorr );
			lstparts.Add( tcorr10 );
			lstparts.Add( tcorr100 );
			lstparts.Add( tcorr14 );
			lstparts.Add( tcorr );
			lstparts.Add( tcorr10 );
			lstparts.Add( tcorr100 );
			lstparts.Add( tcorr15 );
			lstparts.Add( tcorr );
			lstparts.Add( tcorr10 );
			lstparts.Add( tcorr100 );
			lstparts.Add( tcorr16 );

			clsTorusBump obj1 = new clsTorusBump( null, new Vector3(-50,0,0),new Vector3( -35, 0, 0 ), 20, lstparts, false );
			TORUSBUMPRESULTPART rp = obj1.GetResultPartByName( "Start" );
			return (rp.p1 + rp.p2 + rp.p3 + rp.p4) / 4f;
		}

		/// <summary>
		/// Two passes. Pass 0 builds objectDeurOpened, with the door part only in the group of
		/// doors.doorid, moved by doors.doorheight. Pass 1 builds objectDeurenClosed, with the door
		/// part in every other group, at height 0.
		/// </summary>
		private void genobjectDeuren( GraphicsDevice device )
		{
			for ( int bi = 0; bi < 2; bi++ )
			{
				List<TORUSBUMPPART> lstparts = new List<TORUSBUMPPART>();
				float widthpart = 254f / 1024f;
				float heightpart = 254f / 1024f;
				TORUSBUMPPART tcorr = new TORUSBUMPPART( true, "", 0, 0.75f, widthpart, heightpart );
				TORUSBUMPPART tcorr100 = new TORUSBUMPPART( false, "", 0, 0.5f, widthpart, heightpart );
				tcorr.MatchTexture( t2dHalZijde3 );
				tcorr100.MatchTexture( t2dHalZijde3 );
				// Five groups of four give 20 parts. The door part sits at position 3 of its
				// group, the same indices that genwallsOuter tags. Example: doorid 2 puts it at
				// index 11, the door2 segment.
				for ( int i = 0; i < 5; i++ )
				{
					bool dooropen = i == doors.doorid;
					if ( bi == 1 ) dooropen = !dooropen;
					if ( dooropen )
					{
						lstparts.Add( tcorr100 );
						lstparts.Add( tcorr100 );
						lstparts.Add( tcorr100 );
						lstparts.Add( tcorr );
					}
					else
					{
						lstparts.Add( tcorr100 );
						lstparts.Add( tcorr100 );
						lstparts.Add( tcorr100 );
						lstparts.Add( tcorr100 );
					}
				}
				// Shifts both edge points 0.1 along X.
				float f = -0.1f;
				Vector3 startterbove = new Vector3( -47f + f, 10, 0 );
				Vector3 startter = new Vector3(-50f + f,0,0);
				Vector3 deltader=startterbove-startter;
				float doorheight = this.doors.doorheight;
				if ( bi == 1 ) doorheight = 0f;
				// Both edge points slide along deltader (3, 10, 0). Example: doorheight 0.5 moves
				// the top from (-47.1, 10, 0) to (-45.6, 15, 0).
				clsTorusBump obj1 = new clsTorusBump( device, startterbove+deltader*doorheight, startter+deltader*doorheight, 20, lstparts, false );
				obj1.eff = effectBumpMapping;
				obj1.texture = t2dHalZijde3;
				obj1.texturebump = t2dHalZijde3Bump;
				if ( bi == 0 ) objectDeurOpened = obj1;
				if ( bi == 1 ) objectDeurenClosed = obj1;
			}
		}

		/// <summary>
		/// The delegates are labelled and handed to the loader in this order. The level step uses
		/// the effects and textures loaded by the earlier step.
		/// </summary>
		public void LoadContent( Microsoft.Xna.Framework.Content.ContentManager Content, GraphicsDevice device )
		{
			this.loader.Add( delegate()
			{
				this.sngMain = Content.Load<Song>( "Storm, thunder, wind and rain" );
				this.sngDoor0 = Content.Load<Song>( "InfinBand" );
				this.sngDoor1 = Content.Load<Song>( "curve" );
				// Each door song gets its precalculated FFT data from a file.
				volumechooser.LoadPrecalcFFT( sngDoor0, "Content/01_InfinBand.1.1t15" );
				volumechooser.LoadPrecalcFFT( sngDoor1, "Content/01_curve.1.1t15" );
			}, "Loading songs" );

			this.loader.Add( delegate()
			{
				t2dMain = Content.Load<Texture2D>( "blauwe-knikker-256x256-(2)" );
				t2dBackground = Content.Load<Texture2D>( "floor1" );
				t2dHalVloer = Content.Load<Texture2D>( "tunnel\\vloer4" );
				t2dHalZijde = Content.Load<Texture2D>( "tunnel\\zijkant" );
				t2dHalZijde1 = Content.Load<Texture2D>( "tunnel\\zijkant-rot1" );
				t2dHalZijde2 = Content.Load<Texture2D>( "tunnel\\zijkant-rot2" );
				// The height maps pass through ConvertHeightmapToBumpmap with a factor of 1 here
				// and 3 for the outer ring.
				t2dHalZijde2Bump = Content.Load<Texture2D>( "tunnel\\zijkantbump-rot2" ).ConvertHeightmapToBumpmap( 1f );
				t2dHalZijde3 = Content.Load<Texture2D>( "tunnel\\zijkant-buitenring-4part-rot2" );
				t2dHalZijde3Bump = Content.Load<Texture2D>( "tunnel\\zijkant-buitenring-4part-mask-rot2" ).ConvertHeightmapToBumpmap( 3f );
				// The same image as t2dHalZijde3, mirrored with FlipX. Its mask is flipped before
				// conversion, so texture and bump map stay aligned.
				t2dHalZijde4 = Content.Load<Texture2D>( "tunnel\\zijkant-buitenring-4part-rot2" ).FlipX();
				t2dHalZijde4Bump = Content.Load<Texture2D>( "tunnel\\zijkant-buitenring-4part-mask-rot2" ).FlipX().ConvertHeightmapToBumpmap( 3f );
				t2dHalLampenBoven = Content.Load<Texture2D>( "tunnel\\lampen-boven" );
				t2dHalLampenBovenBump = Content.Load<Texture2D>( "tunnel\\lampen-boven-bump" ).ConvertHeightmapToBumpmap( 1f );
				t2dHalLampenBovenAdd = Content.Load<Texture2D>( "tunnel\\lampen-boven-add" );
				t2dPureBlack = Content.Load<Texture2D>( "pureblack" );
				t2dBump = Content.Load<Texture2D>( "tunnel\\bumpmap1" );
				t2dRespawn = Content.Load<Texture2D>( "respawn" );
				t2dWhite = Content.Load<Texture2D>( "purewhite" );

				effectPhongShading = Content.Load<Effect>( "effTextureLightning" );
				effectBumpMapping = Content.Load<Effect>( "effTextureLightningBumpAdd" );
				effectWervelwind = Content.Load<Effect>( "effTextureWervelwind" );
				effectParticle = Content.Load<Effect>( "effParticle" );
			}, "Loading textures and effects" );

			this.loader.Add( delegate()
			{
				// Fills lstPlayDemos and the camera's collision lines, which Update and Draw
				// depend on.
				genwallsOuter( Content, device );
				genwallsInner();
				// The floor spans radius 50 to 35 at height 0. The inner wall rises to (-38, 10),
				// the ceiling runs to (-47, 10), and the outer wall drops back to (-50, 0), so the
				// four pieces close the cross-section.
				objectTunnelVloer = new clsTorusBump( device, new Vector3( -50, 0, 0 ), new Vector3( -35, 0, 0 ), 20, null, true );
				objectTunnelVloer.eff = effectBumpMapping;
				objectTunnelVloer.texture = t2dHalVloer;
				objectTunnelVloer.texturebump = t2dBump;
				objectTunnelVloer.textureadd = t2dPureBlack;

				List<TORUSBUMPPART> lstparts = new List<TORUSBUMPPART>();
				float widthpart = 254f / 1024f;
				float heightpart = 254f / 1024f;
				// One part, matched to t2dHalZijde4, is repeated for all 20 segments.
				TORUSBUMPPART tcorr = new TORUSBUMPPART( true, "", 0.75f, 0, widthpart, heightpart );
				tcorr.MatchTexture( t2dHalZijde4 );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );
				lstparts.Add( tcorr );

				objectTunnelBinnenMuur = new clsTorusBump( device, new Vector3( -35, 0, 0 ), new Vector3( -38, 10, 0), 20, lstparts, true );
				objectTunnelBinnenMuur.eff = effectBumpMapping;
				objectTunnelBinnenMuur.texture = t2dHalZijde4;
				objectTunnelBinnenMuur.texturebump = t2dHalZijde4Bump;
				objectTunnelBinnenMuur.textureadd = t2dPureBlack;

				objectTunnelPlavond = new clsTorusBump( device, new Vector3( -38, 10, 0 ), new Vector3( -47, 10, 0 ), 20, null, true );
				objectTunnelPlavond.eff = effectBumpMapping;
				objectTunnelPlavond.texture = t2dHalLampenBoven;
				objectTunnelPlavond.texturebump = t2dHalLampenBovenBump;
				objectTunnelPlavond.textureadd = t2dHalLampenBovenAdd;

				{
					List<TORUSBUMPPART> lstparts2 = new List<TORUSBUMPPART>();
					float widthpart2 = 254f / 1024f;
					float heightpart2 = 254f / 1024f;
					TORUSBUMPPART tcorr2 = new TORUSBUMPPART( true, "", 0, 0, widthpart2, heightpart2 );
					TORUSBUMPPART tcorr21 = new TORUSBUMPPART( true, "", 0, 0.25f, widthpart2, heightpart2 );
					TORUSBUMPPART tcorr22 = new TORUSBUMPPART( true, "", 0, 0.5f, widthpart2, heightpart2 );
					TORUSBUMPPART tcorr23 = new TORUSBUMPPART( true, "Door", 0, 0.75f, widthpart2, heightpart2 );
					TORUSBUMPPART tcorr24 = new TORUSBUMPPART( true, "Door transparant", 0.5f, 0.75f, widthpart2, heightpart2 );
					tcorr2.MatchTexture( t2dHalZijde3 );
					tcorr21.MatchTexture( t2dHalZijde3 );
					tcorr22.MatchTexture( t2dHalZijde3 );
					tcorr23.MatchTexture( t2dHalZijde3 );
					tcorr24.MatchTexture( t2dHalZijde3 );
					lstparts2.Add( tcorr2 );
					lstparts2.Add( tcorr21 );
					lstparts2.Add( tcorr22 );
					// Every fourth segment, at indices 3, 7, 11, 15 and 19, uses the "Door
					// transparant" part, lining up with the door tags in genwallsOuter.
					lstparts2.Add( tcorr24 );
					lstparts2.Add( tcorr2 );
					lstparts2.Add( tcorr21 );
					lstparts2.Add( tcorr22 );
					lstparts2.Add( tcorr24 );
					lstparts2.Add( tcorr2 );
					lstparts2.Add( tcorr21 );
					lstparts2.Add( tcorr22 );
					lstparts2.Add( tcorr24 );
					lstparts2.Add( tcorr2 );
					lstparts2.Add( tcorr21 );
					lstparts2.Add( tcorr22 );
					lstparts2.Add( tcorr24 );
					lstparts2.Add( tcorr2 );
					lstparts2.Add( tcorr21 );
					lstparts2.Add( tcorr22 );
					lstparts2.Add( tcorr24 );

					objectTunnelBuitenMuur = new clsTorusBump( device, new Vector3( -47, 10, 0 ), new Vector3( -50, 0, 0 ), 20 , lstparts2, true);
					objectTunnelBuitenMuur.eff = effectBumpMapping;
					objectTunnelBuitenMuur.texture = t2dHalZijde3;
					objectTunnelBuitenMuur.texturebump = t2dHalZijde3Bump;
					objectTunnelBuitenMuur.textureadd = t2dPureBlack;
				}


			}, "Generate level + loading door-screens" );

			this.loader.Add( delegate()
			{
				List<TORUSPART> lstparts = new List<TORUSPART>();
				for ( int i = 0; i < 10; i++ )
				{
					float jf = i;
					bool mode = (i % 2 == 0);
					// Ten bands with heights of 0.1 at offsets i/10; the mode flag is true on even
					// bands.
					lstparts.Add(new TORUSPART(mode, "", 0, jf / 10f, 1f, 0.1f));
				}
				float outerr = 5f;
				float innerr = 2f;
				// A torus of 10 segments whose cross-section runs from (-2, -5, 0) to (-2, 0, 0).
				this.objectRespawn = new clsTorus( device, new Vector3( -innerr, -outerr, 0 ), new Vector3( -innerr, 0, 0 ), 10, lstparts, 1 );
				this.objectRespawn.eff = effectWervelwind;
				this.objectRespawn.texture = t2dRespawn;
			}, "Initialising Respawn" );

			this.loader.Add( delegate()
			{
				this.objectParticle = new clsParticle( device );
				this.objectParticle.eff = effectParticle;
				this.objectParticle.texture = t2dMain;

				// The using declarations dispose the reader and the stream when this delegate
				// returns.
				string filename = "Content/CHRMFACE.3DS";
				using FileStream fs = System.IO.File.OpenRead( filename );
				using BinaryReader reader = new System.IO.BinaryReader( fs );
				this.parser.Parse( reader );

				// Collects every node of chunk type 0x4000 at any depth.
				List<cls3DSNode> lstMeshes = this.parser.mainnode.getChildrenbyChunkTypeRecursive( 0x4000 );
				foreach ( cls3DSNode mesh in lstMeshes )
				{
					cls3DSNode face = mesh.getChildbyChunkType( 0x4100 );
					if ( face != null )
						if ( this.object3DSObject == null )
						{
							this.object3DSObject = new cls3DSObjectNodeToFlatObject( mesh );
							this.object3DSObject.GenerateBuffers( device );
						}
				}
			}, "Loading and parsing 3DS-file" );
		}
	}
}
