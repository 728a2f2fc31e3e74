// Writes ErrorListView.resx: imageList1.ImageStream holding the error and warning images
// (index 0 and 1). Built and run under Mono by make-placeholders.sh.
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

class MakeImageStream
{
	static void Main(string[] args)
	{
		ImageList imageList = new ImageList();
		imageList.ColorDepth = ColorDepth.Depth32Bit;
		imageList.Images.Add(Image.FromFile(args[0]));
		imageList.Images.Add(Image.FromFile(args[1]));
		ImageListStreamer stream = imageList.ImageStream;
		// Mono's streamer of a live list serializes only its own image size and images; set them.
		Image[] images = new Image[imageList.Images.Count];
		for (int i = 0; i < images.Length; i++)
			images[i] = imageList.Images[i];
		typeof(ImageListStreamer).GetField("image_size", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(stream, imageList.ImageSize);
		typeof(ImageListStreamer).GetField("images", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(stream, images);
		using (ResXResourceWriter writer = new ResXResourceWriter(args[2]))
			writer.AddResource("imageList1.ImageStream", stream);
	}
}
