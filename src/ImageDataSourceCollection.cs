/*
 * Holds four image data source slots in a fixed array but exposes only the slot chosen at
 * construction as the default. That slot starts empty, so the getter returns null until a value is
 * assigned.
 */
namespace Rendario.Applications.SAL.Imaging
{
    using System;
    
    internal class ImageDataSourceCollection
    {
        private const int maxImageDataSources = 4;

        private int defaultImageDataSourceIndex;

        private ImageDataSource[] imageDataSources = new ImageDataSource[maxImageDataSources];

        internal ImageDataSourceCollection(int defaultImageDataSourceIndex)
        {
            // Accepts 0 to 3; for example, 4 or -1 throws.
            if (defaultImageDataSourceIndex < 0 || defaultImageDataSourceIndex >= maxImageDataSources)
            {
                throw new IndexOutOfRangeException("Invalid ImageDataSource index");
            }

            this.defaultImageDataSourceIndex = defaultImageDataSourceIndex;
        }

        internal ImageDataSource DefaultImageDataSource
        {
            get
            {
                return this.imageDataSources[this.defaultImageDataSourceIndex];
            }

            set
            {
                this.imageDataSources[this.defaultImageDataSourceIndex] = value;
            }
        }
    }
}
