/*
 * Round-trips an Item tree through Doc.Save and Doc.Load: a Shelf holds Books with simple
 * properties, a string list and a nested Author, and the test checks every value, the parent link
 * and the GUID after loading. Other tests cover what Load refuses and how user settings are
 * created on first load and kept after Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Torrerix.Core.XML;
using Xunit;

namespace Torrerix.Core.Tests {
  public class Book : Item {
    [DefaultProperty] public string Text { get; set; }
    public string Title { get; set; }
    public string Blurb { get; set; }
    public int Pages { get; set; }
    public bool Lent { get; set; }
    public List<string> Tags { get; set; } = new List<string>();
    public Author By { get; set; }

    public class Author : Item {
      public string Name { get; set; }
    }
  }

  public class Shelf : Doc {
    public List<Book> Books { get; set; } = new List<Book>();
  }

  public class UserSettings : Settings.Settings {
    public string Color { get; set; } = "blue";
  }

  public class XmlTests {
    static readonly List<string> mNameSpaces = new List<string> { "Torrerix.Core.Tests" };

    [Fact]
    public void DocSavesAndReadsAnItemTree() {
      var xPath = Path.Combine(Directory.CreateTempSubdirectory().FullName, "shelf.xml");
      var xShelf = new Shelf();
      // The values include markup characters, a null and an empty list entry, all expected back
      // unchanged.
      xShelf.Books.Add(new Book {
        Text = "a < b", Title = "Short", Blurb = "A blurb longer than twenty & more", Pages = 42, Lent = true,
        Tags = new List<string> { "x", "<y>", null, "" }, By = new Book.Author { Name = "Ann" }
      });
      xShelf.Books.Add(new Book { Title = "Other" });
      xShelf.Save(xPath);
      var xXml = File.ReadAllText(xPath);
      // Title is expected as an attribute and Blurb in CDATA, where its '&' stays unescaped.
      Assert.Contains("Title=\"Short\"", xXml);
      Assert.Contains("<![CDATA[A blurb longer than twenty & more]]>", xXml);

      // Load gets the namespaces to look in and the root name, and sets PathName to the loaded
      // file.
      var xBack = (Shelf)Doc.Load(xPath, mNameSpaces, "Shelf");
      Assert.Equal(xPath, xBack.PathName);
      Assert.NotEqual(Guid.Empty, xBack.GUID);
      var xBook = xBack.Books[0];
      Assert.Equal(("a < b", "Short", "A blurb longer than twenty & more", 42, true), (xBook.Text, xBook.Title, xBook.Blurb, xBook.Pages, xBook.Lent));
      Assert.Equal(new List<string> { "x", "<y>", null, "" }, xBook.Tags);
      Assert.Equal('<', xBook.ToXmlString()[0]);
      Assert.Equal("Ann", xBook.By.Name);
      Assert.Same(xBook, xBook.By.Parent);
      Assert.Equal("Other", xBack.Books[1].Title);
      // Loading again yields the same GUID.
      Assert.Equal(xBack.GUID, ((Shelf)Doc.Load(xPath, mNameSpaces, "Shelf")).GUID);
    }

    [Fact]
    public void DocLoadRefusesWhatItCannotRead() {
      var xDir = Directory.CreateTempSubdirectory().FullName;
      var xPath = Path.Combine(xDir, "missing.xml");
      // A missing file gives null with false and FileNotFoundException by default; an attribute
      // with no matching property throws.
      Assert.Null(Doc.Load(xPath, mNameSpaces, "Shelf", false));
      Assert.Throws<FileNotFoundException>(() => Doc.Load(xPath, mNameSpaces, "Shelf"));
      File.WriteAllText(xPath, "<Shelf Colour=\"red\" />");
      var xError = Assert.Throws<Exception>(() => Doc.Load(xPath, mNameSpaces, "Shelf"));
      Assert.Equal("Property Colour not found.", xError.Message);
    }

    [Fact]
    public void UserSettingsAreCreatedThenKept() {
      // XDG_DATA_HOME points at a fresh empty directory; the first LoadUser writes a file with the
      // default "blue", and a later load returns the saved "red" and the same GUID.
      Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
      var xSettings = Settings.Settings.LoadUser<UserSettings>();
      Assert.True(File.Exists(xSettings.PathName));
      Assert.Equal("blue", xSettings.Color);
      xSettings.Color = "red";
      xSettings.Save();
      var xBack = Settings.Settings.LoadUser<UserSettings>();
      Assert.Equal("red", xBack.Color);
      Assert.Equal(xSettings.GUID, xBack.GUID);
    }
  }
}
