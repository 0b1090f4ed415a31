/*
 * Draw does nothing, so this drawable leaves the canvas untouched.
 */
using Microsoft.Maui.Graphics;

namespace TalvoTec.Custom.Drawables;
    public class EraseDrawable : IDrawable {

        public void Draw(ICanvas canvas, RectF dirtyRect) {
        
        }
    }
