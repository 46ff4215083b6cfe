/*
 * Drives the preview form through listing a folder, showing a chosen assembly's configurations and
 * bill of materials, and filtering projects. The assembly uses the same part twice, and the bill
 * of materials merges both uses into one line of quantity 2. A project chosen in the combo box is
 * written into the shown drawing's first configuration, and it survives reloading the list and
 * switching drawings. Typed text narrows the list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CadExporter.Tests
{
    public class SubmitPreviewTests
    {
        [Fact]
        public void ListsFilesShowsChosenFileAndNarrowsProjects()
        {
            Support.Settings(new Dictionary<string, object> { { GoodsRepository.SERVER_URL_KEY, "http://127.0.0.1:9/" } });
            string dir = Support.NewFolder();
            Support.Doc(dir, "DESKA-001-A01.SLDPRT", Support.Part("Default", null, Support.Config("Default")));
            Support.Doc(dir, "RAM-001-A01.SLDASM", Support.Part("Default", null,
                Support.Config("RAM-001-A01", 1, new[] { Support.Uses("DESKA-001-A01.SLDPRT"), Support.Uses("DESKA-001-A01.SLDPRT") }),
                Support.Config("Default", 2)));
            // Only the assembly has a PDF beside it; the part without one is listed in red.
            File.WriteAllText(Path.Combine(dir, "RAM-001-A01.PDF"), "%PDF");

            Support.Gui(() =>
            {
                using (var form = new SubmitPreview())
                {
                    form.Show();
                    var files = Support.Get<ListView>(form, "lvFiles");
                    Assert.True(form.LoadFiles(new List<string> { dir }));
                    Support.PumpUntil(() => files.Items.Count == 2);

                    Assert.Equal(new[] { "DESKA-001-A01", "RAM-001-A01" }, files.Items.Cast<ListViewItem>().Select(i => i.Text));
                    Assert.Equal(System.Drawing.Color.Red, files.Items[0].ForeColor);
                    Assert.NotEqual(System.Drawing.Color.Red, files.Items[1].ForeColor);

                    files.Items[1].Selected = true;
                    Application.DoEvents();
                    var configs = Support.Get<ListView>(form, "lvConfigs");
                    // Configurations appear in the order they are defined, all checked to begin
                    // with.
                    Assert.Equal(new[] { "RAM-001-A01", "Default" }, configs.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                    Assert.True(configs.Items.Cast<ListViewItem>().All(i => i.Checked));
                    ListViewItem bom = Support.Get<ListView>(form, "lvBom").Items.Cast<ListViewItem>().Single();
                    Assert.Equal(new[] { "DESKA-001-A01", "Default", "2 ks" }, bom.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(3).Select(s => s.Text));

                    var blocks = new List<ProjectBlock>
                    {
                        new ProjectBlock("Linka Brno", "LB-01", "Dopravník hlavní", "Strojírny", "Dopravník", 12),
                        new ProjectBlock("Linka Brno", "LB-02", "Rám lisu", "Strojírny", "Lis", 3),
                        new ProjectBlock("Sklad", "SO-07", "Regál paletový", "Logistika", "Regál", 7)
                    };
                    // Three blocks plus one blank entry give four items.
                    form.ShowProjects(blocks);
                    var projects = Support.Get<ComboBox>(form, "projectList");
                    Assert.Equal(4, projects.Items.Count);
                    ProjectBlock picked = projects.Items.Cast<ProjectBlock>().Single(p => p.Id == 7);
                    projects.SelectedItem = picked;
                    Assert.Equal(7, ((Drawing)files.Items[1].Tag).Configurations[0].goodsBlockId);
                    Assert.Equal(4, projects.Items.Count);
                    Assert.Same(picked, projects.SelectedItem);
                    Assert.Equal("7 - Regál paletový", projects.Text);
                    // Projects loaded again, and showing it after a drawing with another project,
                    // keep the configuration's project.
                    form.ShowProjects(blocks);
                    Assert.Equal(7, ((Drawing)files.Items[1].Tag).Configurations[0].goodsBlockId);
                    Assert.Equal("7 - Regál paletový", projects.Text);
                    // Choosing project 3 while the part is shown must leave the assembly's project
                    // unchanged.
                    files.Items[0].Selected = true;
                    Application.DoEvents();
                    projects.SelectedItem = projects.Items.Cast<ProjectBlock>().Single(p => p.Id == 3);
                    files.Items[1].Selected = true;
                    Application.DoEvents();
                    Assert.Equal(7, ((Drawing)files.Items[1].Tag).Configurations[0].goodsBlockId);
                    Assert.Equal("7 - Regál paletový", projects.Text);
                    // Typed text matches the name regardless of case, and the blank entry always
                    // stays.
                    projects.Text = "lis";
                    Assert.Equal(new[] { "", "3 - Rám lisu" }, projects.Items.Cast<ProjectBlock>().Select(p => p.ToString()));
                    // Number and name words both count toward a match.
                    projects.Text = "12 dopr";
                    Assert.Equal(new[] { "", "12 - Dopravník hlavní" }, projects.Items.Cast<ProjectBlock>().Select(p => p.ToString()));
                    // The same words reversed match nothing, so word order matters.
                    projects.Text = "dopr 12";
                    Assert.Equal(new[] { "" }, projects.Items.Cast<ProjectBlock>().Select(p => p.ToString()));
                }
            });
        }
    }
}
