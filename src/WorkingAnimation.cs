/*
 * Keeps the state of the working indicator: a frame counter that bounces between 0 and the frame
 * count, and a flag that chooses between a fading red circle and a steady green one.
 */
using System;
using System.Drawing;

namespace PeekFolder
{
	/// <summary>
	/// 作業中に表示される赤い丸を管理するクラス
	/// 
	/// 作業中かそうでないかを設定し，DrawFrame() メソッドを呼ぶことで
	/// 与えられた Rectangle に更新された丸を描きます．
	/// 
	/// コンストラクタで与えたフレーム数の分だけ丸の明暗が動きます．
	/// 1フレーム分変更するメソッドはAdvanceFrame() です．
	/// </summary>
	public class WorkingAnimation
	{
		private bool m_working;
		private int m_curFrame;
		private int m_frames;
		private bool m_advance = true;

		/// <summary>
		/// コンストラクタです．
		/// </summary>
		/// <param name="totalFrames">丸の明暗が一周するのに何フレームかかるか</param>
		public WorkingAnimation(int totalFrames)
		{
			if(totalFrames <= 0){
				throw new ArgumentOutOfRangeException();
			}
			m_frames = totalFrames;
			Reset();
		}

		public bool Working{
			set{
				m_working = value;
			}
			get{
				return m_working;
			}
		}

		public void AdvanceFrame()
		{
			// The counter turns at both ends; with 10 frames it climbs from 0 to 10, then falls
			// back to 0.
			if(m_advance){
				m_curFrame++;
				if(m_curFrame >= m_frames){
					m_advance = false;
				}
			}else{
				m_curFrame--;
				if(m_curFrame <= 0){
					m_advance = true;
				}
			}
		}

		public void Reset()
		{
			m_curFrame = 0;
			m_advance = true;
		}

		public void DrawFrame(Rectangle region, Graphics g)
		{
			if(m_working){
				// Alpha is the frame's share of 255; with 10 frames, frame 4 gives 102, and frames
				// 0 to 10 run from clear to solid red over the yellow fill.
				int alpha = (int)(255.0 * ((float)m_curFrame/m_frames));
				if(alpha < 0){
					alpha = 0;
				}else
					if(alpha > 255){
						alpha = 255;
					}
				g.FillEllipse(Brushes.Yellow, region);
				SolidBrush red = new SolidBrush(Color.FromArgb(alpha, Color.Red));
				g.FillEllipse(red, region);
				red.Dispose();
			}else{
				g.FillEllipse(Brushes.LightGreen, region);
			}
			
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			Pen p = new Pen(System.Drawing.SystemColors.ControlText, 2.0f);
			g.DrawEllipse(p, region);
			p.Dispose();
		}
	}
}
