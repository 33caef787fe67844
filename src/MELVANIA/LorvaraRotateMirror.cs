/*
 * Rotates or mirrors a HALCON image, returns the new image through an out parameter, and always
 * returns 0.
 */
using System;
using HalconDotNet;

namespace MELVANIA
{

    public class LorvaraRotateMirror
    {

        public int RotateFun(
            // Action
            HObject ho_image, out HObject ho_RotImage,
            // Parameters
            HTuple hv_pi)
        {
            // Required (uninitialized) Iconic objects
            HOperatorSet.GenEmptyObj(out ho_RotImage);

            //备用图像存储旋转后图像，释放
            ho_RotImage.Dispose();
            // hv_pi is passed as RotateImage's angle, which HALCON reads in degrees, and
            // "constant" selects constant interpolation.
            HOperatorSet.RotateImage(ho_image, out ho_RotImage, hv_pi, "constant");

            return 0;
        }

        public int MirrorFun(
            // Action
            HObject ho_image,
            // 镜像后图像
            out HObject ho_ImageMirror,
            // Mirror model, 0 X轴 ,1 Y轴， 2 对角， 3 X轴+ Y轴
            HTuple hv_mirrorModel)
        {
            HObject ho_tempHoImageMirror = null;

            // Required (uninitialized) Iconic objects
            HOperatorSet.GenEmptyObj(out ho_ImageMirror);
            HOperatorSet.GenEmptyObj(out ho_tempHoImageMirror);
            //备用图像存储中间镜像后图像，释放
            switch (hv_mirrorModel.I)
            {
                case 3:
                    ho_tempHoImageMirror.Dispose();
                    // Only mode 3 needs the intermediate image, which holds the column-mirrored
                    // result before the row mirror.
                    HOperatorSet.MirrorImage(ho_image, out ho_tempHoImageMirror, "column");
                    ho_ImageMirror.Dispose();
                    HOperatorSet.MirrorImage(ho_tempHoImageMirror, out ho_ImageMirror, "row");
                    break;
                case 0:
                    ho_ImageMirror.Dispose();
                    HOperatorSet.MirrorImage(ho_image, out ho_ImageMirror, "column");
                    break;
                case 1:
                    ho_ImageMirror.Dispose();
                    HOperatorSet.MirrorImage(ho_image, out ho_ImageMirror, "row");
                    break;
                case 2:
                    ho_ImageMirror.Dispose();
                    HOperatorSet.MirrorImage(ho_image, out ho_ImageMirror, "diagonal");
                    break;
            }

            //释放在指针对象之后，释放的时候判是否是同一个句柄，是则系统崩溃
            ho_tempHoImageMirror.Dispose();
            return 0;
        }
    }
}
