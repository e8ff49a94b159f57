/*
 * Converts between Grasshopper documents and archives. ToVpArchive writes a document under the
 * "Definition" key and reads the result with GHReader. ToGhDocument extracts a new document from
 * that same key. Each throws ArgumentException if its archive call fails.
 */
using System;
using Grasshopper.Kernel;
using GH_IO.Serialization;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.IO.Hopper.FileIO;

namespace SELNEVO.RhinoIntegration.Core.Extensions;
#nullable enable
internal static class GH_DocumentExtensions
{
    internal static GH_VPArchive ToVpArchive(this GH_Document doc)
    {
        var archive = new GH_Archive();
        if (!archive.AppendObject(doc, "Definition"))
            throw new ArgumentException("Failed to convert gh doc to vp doc!");
        return GHReader.Read(archive);
    }
    internal static GH_Document ToGhDocument(this GH_Archive archive)
    {
        var doc = new GH_Document();
        if (!archive.ExtractObject(doc, "Definition"))
            throw new ArgumentException("Failed to convert to gh doc!");
        return doc;
    }
}
#nullable disable
