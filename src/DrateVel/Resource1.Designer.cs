namespace DrateVel
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// 强类型资源类,用于查找本地化的图片等资源。
    /// </summary>
    internal class Resource1
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("DrateVel.Resource1", typeof(Resource1).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap bg
        {
            get
            {
                return ((Bitmap)(ResourceManager.GetObject("bg")));
            }
        }
    }
}
