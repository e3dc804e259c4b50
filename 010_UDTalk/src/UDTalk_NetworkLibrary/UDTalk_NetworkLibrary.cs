using System.Drawing;

namespace UDTalk_NetworkLibrary
{
    public class UDTalk_NetworkLib
    { 
        public static Color SelectingBackgroundColor; //노드와 선의 선택시 배경색 설정
        public static Color BackgroundColor; //노드 배경색 설정
        public static Color ForegroundColor; //텍스트 전경색 설정
        public static Color EditingColor; // 텍스트 수정시 색깔 설정

        public static string Name; //기명권자의 이름을 설정. 
        public static string SharingUserInfo;

        /// <summary>
        /// Both conversions rebuild the colour from the same A, R, G and B channels. The result
        /// matches the input channel for channel but drops any known-colour name.
        /// </summary>
        public static Color Color_Draw2Media(Color color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static Color Color_Media2Draw(Color color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }


}
