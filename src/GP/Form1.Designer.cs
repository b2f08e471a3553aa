namespace GP
{
    partial class Form1
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelBoutons = new System.Windows.Forms.FlowLayoutPanel();
            this.btnNouvelleSociete = new System.Windows.Forms.Button();
            this.btnNouveauContact = new System.Windows.Forms.Button();
            this.btnEnregistrer = new System.Windows.Forms.Button();
            this.btnExporter = new System.Windows.Forms.Button();
            this.btnImporter = new System.Windows.Forms.Button();
            this.btnReinitialiser = new System.Windows.Forms.Button();
            this.lblNombre = new System.Windows.Forms.Label();
            this.lblRendezVous = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.gridSocietes = new System.Windows.Forms.DataGridView();
            this.bsSocietes = new System.Windows.Forms.BindingSource(this.components);
            this.gridContacts = new System.Windows.Forms.DataGridView();
            this.bsContacts = new System.Windows.Forms.BindingSource(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.panelBoutons.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridSocietes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsSocietes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridContacts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsContacts)).BeginInit();
            this.SuspendLayout();
            // 
            // panelBoutons
            // 
            this.panelBoutons.AutoSize = true;
            this.panelBoutons.Controls.Add(this.btnNouvelleSociete);
            this.panelBoutons.Controls.Add(this.btnNouveauContact);
            this.panelBoutons.Controls.Add(this.btnEnregistrer);
            this.panelBoutons.Controls.Add(this.btnExporter);
            this.panelBoutons.Controls.Add(this.btnImporter);
            this.panelBoutons.Controls.Add(this.btnReinitialiser);
            this.panelBoutons.Controls.Add(this.lblNombre);
            this.panelBoutons.Controls.Add(this.lblRendezVous);
            this.panelBoutons.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelBoutons.Name = "panelBoutons";
            // 
            // btnNouvelleSociete
            // 
            this.btnNouvelleSociete.AutoSize = true;
            this.btnNouvelleSociete.Name = "btnNouvelleSociete";
            this.btnNouvelleSociete.Text = "Nouvelle société";
            this.btnNouvelleSociete.Click += new System.EventHandler(this.btnNouvelleSociete_Click);
            // 
            // btnNouveauContact
            // 
            this.btnNouveauContact.AutoSize = true;
            this.btnNouveauContact.Name = "btnNouveauContact";
            this.btnNouveauContact.Text = "Nouveau contact";
            this.btnNouveauContact.Click += new System.EventHandler(this.btnNouveauContact_Click);
            // 
            // btnEnregistrer
            // 
            this.btnEnregistrer.AutoSize = true;
            this.btnEnregistrer.Name = "btnEnregistrer";
            this.btnEnregistrer.Text = "Enregistrer";
            this.btnEnregistrer.Click += new System.EventHandler(this.btnEnregistrer_Click);
            // 
            // btnExporter
            // 
            this.btnExporter.AutoSize = true;
            this.btnExporter.Name = "btnExporter";
            this.btnExporter.Text = "Exporter";
            this.btnExporter.Click += new System.EventHandler(this.btnExporter_Click);
            // 
            // btnImporter
            // 
            this.btnImporter.AutoSize = true;
            this.btnImporter.Name = "btnImporter";
            this.btnImporter.Text = "Importer";
            this.btnImporter.Click += new System.EventHandler(this.btnImporter_Click);
            // 
            // btnReinitialiser
            // 
            this.btnReinitialiser.AutoSize = true;
            this.btnReinitialiser.Name = "btnReinitialiser";
            this.btnReinitialiser.Text = "Réinitialiser la base";
            this.btnReinitialiser.Click += new System.EventHandler(this.btnReinitialiser_Click);
            // 
            // lblNombre
            // 
            this.lblNombre.AutoSize = true;
            this.lblNombre.Margin = new System.Windows.Forms.Padding(10, 8, 3, 0);
            this.lblNombre.Name = "lblNombre";
            // 
            // lblRendezVous
            // 
            this.lblRendezVous.AutoSize = true;
            this.lblRendezVous.Margin = new System.Windows.Forms.Padding(10, 8, 3, 0);
            this.lblRendezVous.Name = "lblRendezVous";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.gridSocietes);
            this.splitContainer1.Panel2.Controls.Add(this.gridContacts);
            this.splitContainer1.SplitterDistance = 250;
            // 
            // gridSocietes
            // 
            this.gridSocietes.AllowUserToAddRows = false;
            this.gridSocietes.DataSource = this.bsSocietes;
            this.gridSocietes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridSocietes.Name = "gridSocietes";
            // 
            // bsSocietes
            // 
            this.bsSocietes.CurrentChanged += new System.EventHandler(this.bsSocietes_CurrentChanged);
            // 
            // gridContacts
            // 
            this.gridContacts.AllowUserToAddRows = false;
            this.gridContacts.DataSource = this.bsContacts;
            this.gridContacts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridContacts.Name = "gridContacts";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 560);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panelBoutons);
            this.Name = "Form1";
            this.Text = "YODA - Sociétés et contacts";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.panelBoutons.ResumeLayout(false);
            this.panelBoutons.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridSocietes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsSocietes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridContacts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsContacts)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel panelBoutons;
        private System.Windows.Forms.Button btnNouvelleSociete;
        private System.Windows.Forms.Button btnNouveauContact;
        private System.Windows.Forms.Button btnEnregistrer;
        private System.Windows.Forms.Button btnExporter;
        private System.Windows.Forms.Button btnImporter;
        private System.Windows.Forms.Button btnReinitialiser;
        internal System.Windows.Forms.Label lblNombre;
        internal System.Windows.Forms.Label lblRendezVous;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.DataGridView gridSocietes;
        internal System.Windows.Forms.BindingSource bsSocietes;
        private System.Windows.Forms.DataGridView gridContacts;
        internal System.Windows.Forms.BindingSource bsContacts;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
    }
}
