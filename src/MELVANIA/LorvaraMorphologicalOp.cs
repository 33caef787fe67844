/*
 * Applies gray-value erosion, dilation, opening or closing to an image, optionally only inside a
 * rotated rectangle described by an ROI tuple. Each public method turns the tuple into a region
 * with Roi2Region, maps maskShape to a HALCON mask name, and restricts the image domain to that
 * region when there is one. It then runs its operator iterNum times. When a region exists,
 * CropInImg writes the processed gray values inside it back over the input. Without a rectangle
 * the whole image is processed. The four methods differ only in the operator they call.
 */
using HalconDotNet;

namespace MELVANIA
{
    public class LorvaraMorphologicalOp
    {
        //形状algorithm type名称：mask/static_mask形态学函数可选的algorithm type，根据mask width mask height构造模板
        private enum morphologicName
        {
            /// <summary>
            /// The values follow declaration order, so maskShape 0 selects rectangle, 1 selects
            /// octagon and 2 selects rhombus.
            /// </summary>
            rectangle, octagon, rhombus
        };

        //灰度值腐蚀，输出腐蚀后图片
        public void grayErosionShape(HTuple ROI, HObject hoImage, out HObject hoImageOut, int maskWidth, int maskHeight, int maskShape, int iterNum = 1)
        {
            HRegion ROIRegion = new HRegion();
            HObject imgROI;
            HOperatorSet.GenEmptyObj(out imgROI);

            ROIRegion.Dispose();
            // A result above zero means a rectangle region was built. A result of -2 (empty tuple)
            // or 0 (another ROI type) means the whole image is processed.
            int roiResult = Roi2Region(ROI, out ROIRegion);

            HTuple morphName = new HTuple();
            morphName.Dispose();

            // A maskShape outside 0 to 2 matches no case and leaves morphName as the empty tuple
            // created above.
            switch (maskShape)
            {
                case (int)morphologicName.octagon: morphName = "octagon"; break;
                case (int)morphologicName.rectangle: morphName = "rectangle"; break;
                case (int)morphologicName.rhombus: morphName = "rhombus"; break;
            }
            // The output starts as the caller's own image. With iterNum of zero or less and no
            // ROI, the loop never runs and this same object is returned.
            hoImageOut = hoImage;

            //ROI不为空
            if (roiResult > 0)
            {
                imgROI.Dispose();
                // ReduceDomain keeps the full pixel data but limits where the operator computes,
                // so the morphology only affects pixels inside the rectangle.
                HOperatorSet.ReduceDomain(hoImage, ROIRegion, out imgROI);
                hoImageOut = imgROI;
            }

            //输出腐蚀后图片
            while (iterNum > 0)
            {
                // Each pass releases the image it started from, unless that is the caller's input.
                HObject hoImageIn = hoImageOut;
                // With iterNum 3, this erodes three times in a row with the same mask, and each
                // pass reads the previous pass's result.
                HOperatorSet.GrayErosionShape(hoImageIn, out hoImageOut, maskWidth, maskHeight, morphName);
                if (hoImageIn != hoImage)
                {
                    hoImageIn.Dispose();
                }
                iterNum--;
            }

            //ROI不为空
            if (roiResult > 0)
            {
                // The operator's output covers only the rectangle's domain. CropInImg copies those
                // pixels into the input image and returns a full image that keeps the original
                // values outside the rectangle.
                CropInImg(ROIRegion, hoImage, hoImageOut, out hoImageOut);
            }

            morphName.Dispose();
            ROIRegion.Dispose();
            imgROI.Dispose();
        }

        //灰度值膨胀，输出膨胀后图片
        public void grayDilationShape(HTuple ROI, HObject hoImage, out HObject hoImageOut, int maskWidth, int maskHeight, int maskShape, int iterNum = 1)
        {
            HRegion ROIRegion = new HRegion();
            HObject imgROI;
            HOperatorSet.GenEmptyObj(out imgROI);

            ROIRegion.Dispose();
            int roiResult = Roi2Region(ROI, out ROIRegion);

            HTuple morphName = new HTuple();
            morphName.Dispose();

            switch (maskShape)
            {
                case (int)morphologicName.octagon: morphName = "octagon"; break;
                case (int)morphologicName.rectangle: morphName = "rectangle"; break;
                case (int)morphologicName.rhombus: morphName = "rhombus"; break;
            }
            hoImageOut = hoImage;

            //ROI不为空
            if (roiResult > 0)
            {
                imgROI.Dispose();
                HOperatorSet.ReduceDomain(hoImage, ROIRegion, out imgROI);
                hoImageOut = imgROI; 
            }

            //输出膨胀后图片
            while (iterNum > 0)
            {
                // Each pass releases the image it started from, unless that is the caller's input.
                HObject hoImageIn = hoImageOut;
                HOperatorSet.GrayDilationShape(hoImageIn, out hoImageOut, maskWidth, maskHeight, morphName);
                if (hoImageIn != hoImage)
                {
                    hoImageIn.Dispose();
                }
                iterNum--;
            }

            //ROI不为空
            if (roiResult > 0)
            {
                CropInImg(ROIRegion, hoImage, hoImageOut, out hoImageOut);
            }

            morphName.Dispose();
            ROIRegion.Dispose();
            imgROI.Dispose();
        }

        //灰度值开运算，输出开运算后图片
        public void grayOpeningShape(HTuple ROI, HObject hoImage, out HObject hoImageOut, int maskWidth, int maskHeight, int maskShape, int iterNum = 1)
        {
            HRegion ROIRegion = new HRegion();
            HObject imgROI;
            HOperatorSet.GenEmptyObj(out imgROI);

            ROIRegion.Dispose();
            int roiResult = Roi2Region(ROI, out ROIRegion);

            HTuple morphName = new HTuple();
            morphName.Dispose();

            switch (maskShape)
            {
                case (int)morphologicName.octagon: morphName = "octagon"; break;
                case (int)morphologicName.rectangle: morphName = "rectangle"; break;
                case (int)morphologicName.rhombus: morphName = "rhombus"; break;
            }
            hoImageOut = hoImage;
            if (roiResult > 0)
            {
                imgROI.Dispose();
                HOperatorSet.ReduceDomain(hoImage, ROIRegion, out imgROI);
                hoImageOut = imgROI;
            }
            while (iterNum > 0)
            {
                // Each pass releases the image it started from, unless that is the caller's input.
                HObject hoImageIn = hoImageOut;
                // Each iteration is a full opening, which is an erosion followed by a dilation, so
                // repeated passes apply the opening again to its own result.
                HOperatorSet.GrayOpeningShape(hoImageIn, out hoImageOut, maskWidth, maskHeight, morphName);
                if (hoImageIn != hoImage)
                {
                    hoImageIn.Dispose();
                }
                iterNum--;
            }
            if (roiResult > 0)
            {
                CropInImg(ROIRegion, hoImage, hoImageOut, out hoImageOut);
            }

            morphName.Dispose();
            ROIRegion.Dispose();
            imgROI.Dispose();
        }

        //灰度值闭运算，输出闭运算后图片
        public void grayClosingShape(HTuple ROI, HObject hoImage, out HObject hoImageOut, int maskWidth, int maskHeight, int maskShape, int iterNum = 1)
        {
            HRegion ROIRegion = new HRegion();
            HObject imgROI;
            HOperatorSet.GenEmptyObj(out imgROI);

            ROIRegion.Dispose();
            int roiResult = Roi2Region(ROI, out ROIRegion);

            HTuple morphName = new HTuple();
            morphName.Dispose();

            switch (maskShape)
            {
                case (int)morphologicName.octagon: morphName = "octagon"; break;
                case (int)morphologicName.rectangle: morphName = "rectangle"; break;
                case (int)morphologicName.rhombus: morphName = "rhombus"; break;
            }
            hoImageOut = hoImage;
            if (roiResult > 0)
            {
                imgROI.Dispose();
                HOperatorSet.ReduceDomain(hoImage, ROIRegion, out imgROI);
                hoImageOut = imgROI;
            }
            while (iterNum > 0)
            {
                // Each pass releases the image it started from, unless that is the caller's input.
                HObject hoImageIn = hoImageOut;
                // Each iteration is a full closing, which is a dilation followed by an erosion,
                // applied again to the previous result.
                HOperatorSet.GrayClosingShape(hoImageIn, out hoImageOut, maskWidth, maskHeight, morphName);
                if (hoImageIn != hoImage)
                {
                    hoImageIn.Dispose();
                }
                iterNum--;
            }
            if (roiResult > 0)
            {
                CropInImg(ROIRegion, hoImage, hoImageOut, out hoImageOut);
            }

            morphName.Dispose();
            ROIRegion.Dispose();
            imgROI.Dispose();
        }
         #region
        //ROI转换为区域
        private int Roi2Region(HTuple roi, out HRegion tempRegion)
        {
            // The tuple is read as [0] type, [1] column, [2] row, [3] and [4] extents that are
            // halved plus one into half-lengths, and [5] angle in radians. Only type 1 builds a
            // region.
            tempRegion = new HRegion();
            if (roi.Length < 1)
            {
                return -2;
            }
            if ((int)roi[0] == 1)
            {
                // Example: {1, 200, 150, 100, 60, 0} gives a rectangle centred at row 150, column
                // 200, with angle 0 and half-lengths 100/2+1 = 51 and 60/2+1 = 31. The cast
                // happens before the division, so an odd 101 gives 51.5.
                tempRegion.GenRectangle2((double)roi[2], (double)roi[1], (double)roi[5], (double)roi[3] / 2 + 1, (double)roi[4] / 2 + 1);
                return 1;
            }
            return 0;
        }
        //将处理后图片在ROI区域内的灰度值写回原图
        private void CropInImg(HRegion roiRegion, HObject hoImage, HObject hoProcessedImage, out HObject reHoImg)
        {
            HTuple grayValue = new HTuple();
            HTuple cols = new HTuple();
            HTuple rows = new HTuple();
            rows.Dispose();
            cols.Dispose();
            // GetRegionPoints lists every pixel of the region, so the gray values read from the
            // processed image and written into hoImage line up point for point.
            HOperatorSet.GetRegionPoints(roiRegion, out rows, out cols);
            grayValue.Dispose();
            HOperatorSet.GetGrayval(hoProcessedImage, rows, cols, out grayValue);
            // The caller's processed image is replaced by the result below, so it is released.
            hoProcessedImage.Dispose();
            // SetGrayval writes into hoImage itself, so the caller's input image is changed as
            // well as the returned clone.
            HOperatorSet.SetGrayval(hoImage, rows, cols, grayValue);
            // Clone gives the caller an object that is separate from the modified input.
            reHoImg = hoImage.Clone();
        }
        #endregion
    }
}
