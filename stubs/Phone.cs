// Stand-in for the phone's share sheet and photo gallery (a device): the share sheet prints what it
// would share; the gallery writes the image into the user's Pictures folder and prints where.
using System;
using System.IO;

public static class ShareSheet
{
    public static void Share(string text, string file) => Console.WriteLine($"share: {text} | {file}");
}

public static class PhotoGallery
{
    /// <summary>Writes png as Pictures/ALBUM/NAME.</summary>
    public static void SaveImage(byte[] png, string album, string name)
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.Create), album.Trim('/'));
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, name);
        File.WriteAllBytes(file, png);
        Console.WriteLine("gallery: " + file);
    }
}
