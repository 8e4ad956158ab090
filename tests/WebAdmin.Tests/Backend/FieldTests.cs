using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Obnevio.RepositoryAccess;
using RepAccessInterface;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using Xunit;

public class FieldTests {
    [Fact]
    public void AFieldIsReadBackWithItsListItemsConstraintAndDefault() {
        IField fields = Backend.Connect().Field();
        string name = Backend.Unique("Status");
        // The trailing space in the name is trimmed and the empty list item dropped. The read-back
        // below expects the bare name and two items.
        fields.CreateField(new WebField { Name = name + " ", Type = WebFieldType.List, Width = 20, ListItems = new[] { "Open", "", "Closed" },
            AddBlank = true, Constraint = "Open|Closed", ConstraintError = "Pick one", DefaultValue = "Open", IsRequired = true });

        WebField field = fields.GetFieldByName(name);
        Assert.Equal(name, field.Name);
        Assert.True(field.AddBlank);
        Assert.Equal(new[] { "Open", "Closed" }, field.ListItems);
        Assert.Equal(new[] { "Open|Closed", "Pick one", "Open" }, new[] { field.Constraint, field.ConstraintError, field.DefaultValue });
        // CanChange is true for a field this session just created.
        Assert.True(field.IsRequired && field.CanChange);

        // Made a date field, it loses its list and takes its default from the date parts.
        field.Type = WebFieldType.Date;
        // 2020-02-29 is a valid leap day. The default is stored as that date at midnight,
        // "2020-02-29T00:00:00".
        field.AddBlank = false;
        field.Year = 2020; field.Month = 2; field.Day = 29;
        WebField edited = fields.EditField(field);
        Assert.Empty(edited.ListItems);
        Assert.Equal("2020-02-29T00:00:00", edited.DefaultValue);
        // Changing the type also resets the format to None.
        Assert.Equal(WebFieldFormat.None, edited.Format);
    }

    [Fact]
    public void AnImportedFieldFollowsTheConflictRule() {
        IField fields = Backend.Connect().Field();
        string name = Backend.Unique("Amount");
        fields.CreateField(new WebField { Name = name, Type = WebFieldType.Number, Description = "old" });
        string xml = fields.BuildFieldXMLString(new[] { fields.GetFieldByName(name).ID.ToString() });
        var imported = new Dictionary<string, object>();
        // Each import edits the exported text and loads the children of the root's first child.
        // imported is shared across calls, so each check reads what the latest import left under
        // "1".
        void Import(string from, string to, ConflictReolution conflict) {
            var doc = new XmlDocument();
            doc.LoadXml(xml.Replace(from, to));
            fields.AddXMLItems(doc.DocumentElement.ChildNodes[0].ChildNodes, conflict, imported);
        }

        // Same definition: NotExistCreate keeps the field, Update rewrites it, AlwaysCreate adds a copy.
        Import("description=\"old\"", "description=\"new\"", ConflictReolution.NotExistCreate);
        // A differing description alone does not make another definition, so NotExistCreate kept
        // the field under its own name.
        Assert.Equal("old", fields.GetFieldByName(name).Description);
        Assert.Equal(name, ((FieldInfo)imported["1"]).Name);
        Import("description=\"old\"", "description=\"new\"", ConflictReolution.Update);
        Assert.Equal("new", fields.GetFieldByName(name).Description);
        // With the text unchanged, only AlwaysCreate adds a copy; it takes the first free suffix,
        // " (2)".
        Import(name, name, ConflictReolution.AlwaysCreate);
        Assert.Equal(name + " (2)", ((FieldInfo)imported["1"]).Name);
        // Another type is another definition; a missing field is created only by the create rules.
        Import("type=\"number\"", "type=\"string\"", ConflictReolution.NotExistCreate);
        // " (2)" is already taken by the copy above, so the new definition gets " (3)".
        Assert.Equal(WebFieldType.String, fields.GetFieldByName(name + " (3)").Type);
        // With the name changed, no field matches: Update creates nothing, UpdateCreate creates
        // the field.
        Import(name, name + "x", ConflictReolution.Update);
        Assert.DoesNotContain(name + "x", fields.GetAllFieldNames());
        Import(name, name + "x", ConflictReolution.UpdateCreate);
        Assert.Contains(name + "x", fields.GetAllFieldNames());
    }

    [Fact]
    public void ATemplateImportTakesTheFieldRuleFromItsCode() {
        RepositoryConnection conn = Backend.Connect();
        string field = Backend.Unique("Customer"), template = Backend.Unique("Invoice");
        conn.Field().CreateField(new WebField { Name = field, Type = WebFieldType.String, Width = 40, Description = "old" });
        // An empty ID makes EditTemplate create the template, which is then found by name.
        conn.Template().EditTemplate(new WebTemplate { ID = "", Name = template, Description = "", Color = "", ChangedFields = new WebField[0], FieldNames = new[] { field } }, new WebFormLogicRule[0]);
        string xml = conn.Template().BuildTemplateXMLString(new[] { conn.Template().GetAllTemplates().Single(t => t.Name == template).ID });
        void Import(string xmlText) {
            var doc = new XmlDocument();
            doc.LoadXml(xmlText);
            conn.Template().AddXMLItems(doc.DocumentElement.ChildNodes, ConflictReolution.UpdateCreate);
        }

        // CN: the field is created anew under a free name, and the new template holds the copy.
        Import(xml.Replace("onconflict=\"CO\"", "onconflict=\"CN\"").Replace(template, template + "b"));
        // Each field's onconflict code overrides the UpdateCreate passed in. The renamed template
        // is new, and CN gave it a copy of the field under " (2)".
        string copyId = conn.Template().GetAllTemplates().Single(t => t.Name == template + "b").ID;
        Assert.Equal(new[] { field + " (2)" }, conn.Field().GetTemplateFields(copyId).Select(f => f.Name));
        // UO: the existing field is updated and no copy is made.
        Import(xml.Replace("onconflict=\"CO\"", "onconflict=\"UO\"").Replace("description=\"old\"", "description=\"new\""));
        // UO updated the existing field in place, and no copy named " (3)" appeared.
        Assert.Equal("new", conn.Field().GetFieldByName(field).Description);
        Assert.DoesNotContain(field + " (3)", conn.Field().GetAllFieldNames());
    }

    [Fact]
    public void MergedFieldsTakeTheirPlaceInTemplatesAndAFieldInUseStays() {
        RepositoryConnection conn = Backend.Connect();
        IField fields = conn.Field();
        string[] names = { Backend.Unique("A"), Backend.Unique("B"), Backend.Unique("C") };
        foreach (string n in names)
            fields.CreateField(new WebField { Name = n, Type = WebFieldType.String, Width = 10 });
        string template = Backend.Unique("Letter");
        conn.Template().EditTemplate(new WebTemplate { ID = "", Name = template, Description = "", Color = "", ChangedFields = new WebField[0], FieldNames = names }, new WebFormLogicRule[0]);
        string[] ids = names.Select(n => fields.GetFieldByName(n).ID.ToString()).ToArray();

        // A field used by a template cannot be deleted.
        Assert.Throws<ObnevioRepositoryException>(() => fields.DeleteFields(new[] { ids[0] }));
        string merged = Backend.Unique("M");
        // Width is sent as text and read back as the number 30.
        int id = fields.MergeFields(new WebFieldMergedField { IDs = new[] { ids[0], ids[2] }, Name = merged, Type = WebFieldType.String, Width = "30",
            Description = "", Strategy = WebFieldMergeResolutionStrategy.MakeMultivalue });

        string templateId = conn.Template().GetAllTemplates().Single(t => t.Name == template).ID;
        // The merged field takes the place of the first merged field. The second one's slot is
        // dropped, leaving merged, B.
        Assert.Equal(new[] { merged, names[1] }, fields.GetTemplateFields(templateId).Select(f => f.Name));
        WebField field = fields.GetFieldById(id, false);
        Assert.True(field.IsMultiple);
        Assert.Equal(30, field.Width);
        // The merged source fields no longer exist.
        Assert.Empty(fields.GetAllFieldNames().Intersect(new[] { names[0], names[2] }));
        // A clone takes the first free " (n)" suffix of its source's name.
        Assert.Equal(merged + " (2)", fields.CloneField(id).Name);
    }

    [Fact]
    public void FieldRightsAreSetPerTrusteeAndExplainedThroughGroups() {
        RepositoryConnection conn = Backend.Connect();
        IField fields = conn.Field();
        // The group exists before the user joins it, so the user is created as a member.
        var group = (GroupInfo)Account.Create(new GroupInfo { Name = Backend.Unique("Clerks") }, false, conn.Session);
        var user = new UserInfo { Name = Backend.Unique("clerk") };
        user.JoinGroup(group.Name);
        user = (UserInfo)Account.Create(user, false, conn.Session);
        string name = Backend.Unique("Salary");
        fields.CreateField(new WebField { Name = name, Type = WebFieldType.Number });
        string id = fields.GetFieldByName(name).ID.ToString();
        // The i-th value goes with the i-th flag in the table. Passing two values sets only the
        // first two; the rest read back NotSet.
        WebFieldSecurity Entry(bool canChange, WebSecurityState state, params AccessRightType[] values) {
            return new WebFieldSecurity { FieldID = id, CanChange = canChange, State = state, Trustee = new AccessControlTrusee { ID = group.Sid.Value },
                FieldRights = values.Select((v, i) => new WebFieldRightPair { right = (WebFieldRights)new[] { 1, 2, 4, 8, 65536, 131072, 262144 }[i], value = v }).ToArray() };
        }

        fields.SetFieldSecurity(new[] { Entry(true, WebSecurityState.Modified, AccessRightType.Allow, AccessRightType.Deny) });
        WebFieldSecurity read = fields.GetFieldSecurityById(id).Single();
        Assert.Equal(new[] { WebFieldRights.ReadValue, WebFieldRights.SetValue }, new[] { read.FieldAllowRights, read.FieldDenyRights });
        Assert.Equal(new[] { AccessRightType.Allow, AccessRightType.Deny, AccessRightType.NotSet }, read.FieldRights.Take(3).Select(p => p.value).ToArray());
        Assert.True(fields.GetSingleFieldEffectiveRightsById(id, group.Sid.Value)[0].Granted);
        // The member user is not granted what the group's own entry grants it, and the explanation
        // names the group as the source of a Deny.
        Assert.False(fields.GetSingleFieldEffectiveRightsById(id, user.Sid.Value)[0].Granted);
        FieldGrantedExplain why = fields.LoadWhyGrantedSingleFieldRights(user.Sid.Value, id, 1).Single();
        Assert.Equal(new object[] { AccessRightType.Deny, group.Name }, new object[] { why.Type, why.Name });

        // An entry the session may not change is skipped; a removed one drops the trustee's rules.
        fields.SetFieldSecurity(new[] { Entry(false, WebSecurityState.Removed) });
        // An entry with CanChange false is skipped, so the group's entry survives. Removing it
        // with CanChange true drops the trustee's rules.
        Assert.Single(fields.GetFieldSecurityById(id));
        fields.SetFieldSecurity(new[] { Entry(true, WebSecurityState.Removed) });
        Assert.Empty(fields.GetFieldSecurityById(id));
    }
}
