/*
 * Extracts one channel from a three-channel color image: an RGB plane, a gray version, or a plane
 * after converting to the HLS, HSV or HSI color space. Each method first counts channels and
 * returns -1 when the input does not have exactly three, leaving the output as an empty object.
 * Otherwise it returns 0. The methods share no state. Each splits the image with Decompose3,
 * converts or selects, and copies the chosen plane into the output so that it outlives the
 * intermediates. It then disposes the intermediates it created, and the caller owns the returned
 * image.
 */
using HalconDotNet;

namespace MELVANIA
{
    //通道提取
    public class LorvaraChannelExtractionOp
    {
        #region Halcon defined public class
        //RGB三通道转换
        //输入对象：hoImage输入图像
        //通道数标志：ChannelNum, 0 红 1 绿 2 蓝 3 灰色，其他值输出原图
        //输出图像：reImage
        public int ChannelExRGB(HObject hoImage, int ChannelNum, out HObject reImage)
        {
            // Empty objects give every variable, including the out parameter, a definite value
            // before the channel check can return early.
            HObject hoChannelR_1, hoChannelG_1, hoChannelB_1;
            HOperatorSet.GenEmptyObj(out hoChannelR_1);
            HOperatorSet.GenEmptyObj(out hoChannelG_1);
            HOperatorSet.GenEmptyObj(out hoChannelB_1);
            HOperatorSet.GenEmptyObj(out reImage);

            HTuple channelCount = new HTuple();
            HOperatorSet.CountChannels(hoImage, out channelCount);
            // Gray or four-channel input stops here with -1, and reImage is then the empty object
            // created above rather than a copy of the input.
            if (channelCount.I != 3)
            {
                return -1;
            }

            hoChannelR_1.Dispose();
            hoChannelG_1.Dispose();
            hoChannelB_1.Dispose();
            // Decompose3 splits the image into its first, second and third channels, which are
            // taken here as red, green and blue.
            HOperatorSet.Decompose3(hoImage, out hoChannelR_1, out hoChannelG_1, out hoChannelB_1);

            reImage.Dispose();
            // ChannelNum 0, 1 and 2 pick one decomposed plane, and 3 converts the whole image to
            // gray. Any other value, such as -1 or 4, returns an unchanged three-channel copy.
            // CopyImage makes reImage independent of the planes disposed below.
            switch (ChannelNum)
            {
                default:
                    HOperatorSet.CopyImage(hoImage, out reImage);
                    break;
                case 0:
                    HOperatorSet.CopyImage(hoChannelR_1, out reImage);
                    break;
                case 1:
                    HOperatorSet.CopyImage(hoChannelG_1, out reImage);
                    break;
                case 2:
                    HOperatorSet.CopyImage(hoChannelB_1, out reImage);
                    break;
                case 3:
                    // Rgb1ToGray works on the original three-channel image, not on the decomposed
                    // planes.
                    HOperatorSet.Rgb1ToGray(hoImage, out reImage);
                    break;
            }

            //Dispose内存
            hoChannelR_1.Dispose();
            hoChannelG_1.Dispose();
            hoChannelB_1.Dispose();
            return 0;
        }

        //HSL三通道转换
        //输入对象：hoImage输入图像
        //通道数标志：ChannelNum, 0 H 1 L 2 S
        //输出通道图片：reImage
        public int ChannelExHSL(HObject hoImage, int ChannelNum, out HObject reImage)
        {
            // These variables are reused. They first hold the red, green and blue planes, and
            // after TransFromRgb they hold the converted planes, so their names no longer describe
            // their contents.
            HObject hoChannelR, hoChannelG, hoChannelB;
            HOperatorSet.GenEmptyObj(out hoChannelG);
            HOperatorSet.GenEmptyObj(out hoChannelB);
            HOperatorSet.GenEmptyObj(out hoChannelR);
            HOperatorSet.GenEmptyObj(out reImage);

            HTuple channelCount = new HTuple();
            HTuple Param_HLS = "hls";
            HOperatorSet.CountChannels(hoImage, out channelCount);
            if (channelCount.I != 3)
            {
                return -1;
            }

            hoChannelG.Dispose();
            hoChannelB.Dispose();
            hoChannelR.Dispose();
            HOperatorSet.Decompose3(hoImage, out hoChannelR, out hoChannelG, out hoChannelB);
            // The copies keep the RGB data alive after the three channel variables are disposed
            // and passed to TransFromRgb as its outputs.
            HObject hoCopyR, hoCopyG, hoCopyB;
            HOperatorSet.GenEmptyObj(out hoCopyR);
            HOperatorSet.GenEmptyObj(out hoCopyG);
            HOperatorSet.GenEmptyObj(out hoCopyB);
            hoCopyR.Dispose();
            hoCopyG.Dispose();
            hoCopyB.Dispose();
            // Red, green and blue are copied in the order TransFromRgb expects.
            HOperatorSet.CopyImage(hoChannelR, out hoCopyR);
            HOperatorSet.CopyImage(hoChannelG, out hoCopyG);
            HOperatorSet.CopyImage(hoChannelB, out hoCopyB);

            hoChannelG.Dispose();
            hoChannelB.Dispose();
            hoChannelR.Dispose();

            // With "hls" the three results are hue, lightness and saturation, and they land in
            // hoChannelG, hoChannelB and hoChannelR in that order.
            HOperatorSet.TransFromRgb(hoCopyR, hoCopyG, hoCopyB, out hoChannelG, out hoChannelB, out hoChannelR, Param_HLS);

            reImage.Dispose();
            // ChannelNum 0 therefore returns hue, 1 returns lightness and 2 returns saturation.
            // Any other value returns a copy of the original color image.
            switch (ChannelNum)
            {
                default:
                    HOperatorSet.CopyImage(hoImage, out reImage);
                    break;
                case 0:
                    HOperatorSet.CopyImage(hoChannelG, out reImage);
                    break;
                case 1:
                    HOperatorSet.CopyImage(hoChannelB, out reImage);
                    break;
                case 2:
                    HOperatorSet.CopyImage(hoChannelR, out reImage);
                    break;
            }

            //Dispose内存
            hoChannelG.Dispose();
            hoChannelB.Dispose();
            hoChannelR.Dispose();
            hoCopyR.Dispose();
            hoCopyG.Dispose();
            hoCopyB.Dispose();
            return 0;
        }

        //HSV三通道转换
        //输入对象：hoImage输入图像
        //输出通道图片：reImage输出图像
        public int ChannelExHSV(HObject hoImage, out HObject reImage)
        {
            HObject hoChannelR, hoChannelG, hoChannelB;
            HOperatorSet.GenEmptyObj(out hoChannelG);
            HOperatorSet.GenEmptyObj(out hoChannelB);
            HOperatorSet.GenEmptyObj(out hoChannelR);
            HOperatorSet.GenEmptyObj(out reImage);

            HTuple channelCount = new HTuple();
            HTuple Param_HSV = "hsv";
            HOperatorSet.CountChannels(hoImage, out channelCount);
            if (channelCount.I != 3)
            {
                return -1;
            }

            hoChannelG.Dispose();
            hoChannelB.Dispose();
            hoChannelR.Dispose();
            HOperatorSet.Decompose3(hoImage, out hoChannelR, out hoChannelG, out hoChannelB);
            HObject hoCopyR, hoCopyG, hoCopyB;
            HOperatorSet.GenEmptyObj(out hoCopyR);
            HOperatorSet.GenEmptyObj(out hoCopyG);
            HOperatorSet.GenEmptyObj(out hoCopyB);
            hoCopyR.Dispose();
            hoCopyG.Dispose();
            hoCopyB.Dispose();
            HOperatorSet.CopyImage(hoChannelR, out hoCopyR);
            HOperatorSet.CopyImage(hoChannelG, out hoCopyG);
            HOperatorSet.CopyImage(hoChannelB, out hoCopyB);

            hoChannelG.Dispose();
            hoChannelB.Dispose();
            hoChannelR.Dispose();

            // With "hsv" the results are hue, saturation and value in that order, so hoChannelR
            // ends up holding the value plane.
            HOperatorSet.TransFromRgb(hoCopyR, hoCopyG, hoCopyB, out hoChannelG, out hoChannelB, out hoChannelR, Param_HSV);

            reImage.Dispose();
            // Only the value plane is returned, and the hue and saturation planes are computed and
            // then discarded.
            HOperatorSet.CopyImage(hoChannelR, out reImage);

            //Dispose内存
            hoChannelG.Dispose();
            hoChannelB.Dispose();
            hoChannelR.Dispose();
            hoCopyR.Dispose();
            hoCopyG.Dispose();
            hoCopyB.Dispose();
            return 0;
        }

        //HSI三通道转换
        //输入对象：hoImage输入图像
        //输出通道图片：reImage输出图像
        public int ChannelExHSI(HObject hoImage, out HObject reImage)
        {
            HObject hoChannelR, hoChannelG, hoChannelB;
            HOperatorSet.GenEmptyObj(out hoChannelG);
            HOperatorSet.GenEmptyObj(out hoChannelB);
            HOperatorSet.GenEmptyObj(out hoChannelR);
            HOperatorSet.GenEmptyObj(out reImage);

            HTuple channelCount = new HTuple();
            HTuple Param_HSI = "hsi";
            HOperatorSet.CountChannels(hoImage, out channelCount);
            if (channelCount.I != 3)
            {
                return -1;
            }

            hoChannelG.Dispose();
            hoChannelB.Dispose();
            hoChannelR.Dispose();
            HOperatorSet.Decompose3(hoImage, out hoChannelR, out hoChannelG, out hoChannelB);
            HObject hoCopyR, hoCopyG, hoCopyB;
            HOperatorSet.GenEmptyObj(out hoCopyR);
            HOperatorSet.GenEmptyObj(out hoCopyG);
            HOperatorSet.GenEmptyObj(out hoCopyB);
            hoCopyR.Dispose();
            hoCopyG.Dispose();
            hoCopyB.Dispose();
            HOperatorSet.CopyImage(hoChannelR, out hoCopyR);
            HOperatorSet.CopyImage(hoChannelG, out hoCopyG);
            HOperatorSet.CopyImage(hoChannelB, out hoCopyB);

            hoChannelG.Dispose();
            hoChannelB.Dispose();
            hoChannelR.Dispose();

            // With "hsi" the third result is intensity, which lands in hoChannelR and is the only
            // plane returned.
            HOperatorSet.TransFromRgb(hoCopyR, hoCopyG, hoCopyB, out hoChannelG, out hoChannelB, out hoChannelR, Param_HSI);

            reImage.Dispose();
            HOperatorSet.CopyImage(hoChannelR, out reImage);

            //Dispose内存
            hoChannelG.Dispose();
            hoChannelB.Dispose();
            hoChannelR.Dispose();
            hoCopyR.Dispose();
            hoCopyG.Dispose();
            hoCopyB.Dispose();
            return 0;
        }
        #endregion
    }
}
