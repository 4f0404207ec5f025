/*
 * Copies a region of the current screen image into a new texture and passes it to a callback. The
 * point-of-interest overload builds a full-width band around a point, and the RectTransform
 * overload measures an element. Both reduce to a canvas-space origin and size for the
 * origin/width/height overload. That overload turns canvas units into screen pixels using the
 * ratio of Screen size to the ScreenManager canvas resolution. Canvas space has 0,0 at the screen
 * centre.
 */
using System;
using Core.Utils;
using UnityEngine;

namespace UI
{
    public static class SnapShot
    {
        public static void TakeCanvasSnapshot(Vector2 pointOfInterest, Action<Texture2D> callback, float aspectRatio = 1.0f)
        {
            var currentCanvasResolution = MonoSingleton<ScreenManager>.Instance.GetCanvasResolution();
            // The point is multiplied by the canvas resolution, so it is given as a fraction of
            // the canvas on each axis.
            pointOfInterest.x *= currentCanvasResolution.x;
            pointOfInterest.y *= currentCanvasResolution.y;

            var widthToUse = currentCanvasResolution.x;

            var heightToUse = widthToUse * aspectRatio;

            // Only the point's y is used. The band is centred horizontally and spans the full
            // canvas width, and y is shifted so the canvas centre becomes 0.
            var canvasPoint = new Vector2(0, pointOfInterest.y - currentCanvasResolution.y * 0.5f);

            // Clamping the band centre to plus or minus this half-height keeps the band inside the
            // canvas. Example: canvas 1080x1920, aspect 1, point y 0.9 gives height 1080 and
            // centre 1728-960=768. The limit is (1920-1080)/2=420, so the centre becomes 420 and
            // origin y is 420-540=-120, reaching the top edge at 960.
            var halfHeightOfCutArea = (currentCanvasResolution.y - heightToUse) * 0.5f;
            float clampMin = -halfHeightOfCutArea;
            float clampMax = halfHeightOfCutArea;

            var clampedPosition = new Vector2 {x = canvasPoint.x, y = Mathf.Clamp(canvasPoint.y, clampMin, clampMax)};
            TakeCanvasSnapshot(
                new Vector2 {x = clampedPosition.x - widthToUse / 2, y = clampedPosition.y - heightToUse / 2},
                widthToUse, heightToUse, callback);
        }

        public static void TakeCanvasSnapshot(Vector2 origin, float width, float height, Action<Texture2D> callback)
        {
            var screenWidth = CanvasSizeToScreenSizeX(width);
            var screenHeight = CanvasSizeToScreenSizeY(height);

            var screenPosX = CanvasPositionToScreenPositionX(origin.x);
            var screenPosY = CanvasPositionToScreenPositionY(origin.y);

            var snapshot = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, true);
            // ReadPixels copies this pixel rect, measured from the screen's bottom-left, from the
            // active render target into the texture at 0,0. Apply then uploads the result.
            snapshot.ReadPixels(new Rect(screenPosX, screenPosY, screenWidth, screenHeight), 0, 0);
            snapshot.Apply();


            callback(snapshot);
        }

        /// <summary>
        /// Multiplies local scales from the element up through its parents, stopping before any
        /// Canvas object or at the root. For example, 0.5 on the element and 2 on its parent give
        /// 1.
        /// </summary>
        private static Vector2 GlobalScaleFromCanvas(RectTransform rectTransform)
        {
            var scale = Vector2.one;
            Transform currT = rectTransform;
            // Traverse parents until the Canvas is reached
            do
            {
                scale = Vector2.Scale(scale, currT.localScale);
                currT = currT.parent;

                // We need to prevent traversing above the canvas
                // Since scaling on the canvas itself
                // will be hell right there
                if (currT != null && currT.gameObject.GetComponent<Canvas>())
                {
                    currT = null;
                }
            } while (currT != null);

            return scale;
        }

        public static void TakeCanvasSnapshot(RectTransform rectTransform, Action<Texture2D> callback)
        {
            // get the whole scale for x and y from the RectTransform
            var scaleVector = GlobalScaleFromCanvas(rectTransform);
            // calculate the width and height of the scaled rect
            var dimensions = new Vector2
            {
                x = Vector2.Scale(rectTransform.rect.size, scaleVector).x,
                y = Vector2.Scale(rectTransform.rect.size, scaleVector).y
            };

            // Collect the position of the bottom left corner from the parent rect
            // This is used in Canvas Space, which has 0, 0 at the center of the middle of the screen.
            var parentRect = MonoSingleton<ScreenManager>.Instance.GetCanvas().transform as RectTransform;

            // This is the pivot in the canvas's local space. Subtracting size times pivot gives
            // the bottom-left corner: pivot 0.5 with size 200x100 at (10,20) gives (-90,-30).
            var canvasSpacePosition = parentRect.InverseTransformPoint(rectTransform.position);
            canvasSpacePosition = new Vector2
            {
                x = canvasSpacePosition.x - dimensions.x * rectTransform.pivot.x,
                y = canvasSpacePosition.y - dimensions.y * rectTransform.pivot.y
            };

            // With all the information collected, we can finally take our pure function snapshot
            TakeCanvasSnapshot(canvasSpacePosition, dimensions.x, dimensions.y, callback);
        }

        private static int CanvasSizeToScreenSizeX(float width)
        {
            return (int) (width * ScreenScalerX());
        }

        private static int CanvasSizeToScreenSizeY(float height)
        {
            return (int) (height * ScreenScalerY());
        }

        private static int CanvasPositionToScreenPositionX(float positionX)
        {
            // Adding half the screen moves the centre-based canvas origin to the bottom-left
            // screen origin. With canvas width 1080 on a 540-pixel screen, x -540 maps to
            // -270+270=0.
            return (int) (positionX * ScreenScalerX() + UnityEngine.Screen.width / 2);
        }

        private static int CanvasPositionToScreenPositionY(float positionY)
        {
            return (int) (positionY * ScreenScalerY() + UnityEngine.Screen.height / 2);
        }

        private static float ScreenScalerX()
        {
            var screenResolutionX = (float) UnityEngine.Screen.width;
            var canvasResolution = MonoSingleton<ScreenManager>.Instance.GetCanvasResolution();
            return screenResolutionX / canvasResolution.x;
        }

        private static float ScreenScalerY()
        {
            var screenResolutionY = (float) UnityEngine.Screen.height;
            var canvasResolution = MonoSingleton<ScreenManager>.Instance.GetCanvasResolution();
            return screenResolutionY / canvasResolution.y;
        }
    }
}
