/*
 * Builds a scrolling medical-record form for one patient, with controls bound by property name to
 * a FichaMedicaViewModel. Each yes/no switch shows or hides the detail fields that belong to it.
 * The constructor creates the view model and calls LoadLayout, which sets the binding context,
 * builds and binds the controls, places them in a ScrollView and then turns every switch on.
 * OnAppearing loads the data through Populate after the layout exists, and the Save button runs
 * the view model's BtnSalvarCommand.
 */
using Xamarin.Forms;
using System;
using Mobile.Behaviors;
using Mobile.ViewModels;
using Atendimento.Model;
using static Atendimento.Model.Enum.Enuns;
using Atendimento.Model.Auxiliares;

namespace Mobile.Pages
{
	/// <summary>
	/// Medical-record page for a patient. All values pass through bindings to _model, and the
	/// code-behind only decides which detail fields are visible.
	/// </summary>
	public class FichaMedicaPage : BaseContentPage
	{
		/// <summary>
		/// Created once in the constructor from the patient id. It is the binding context for every
		/// control, and its Populate method runs each time the page appears.
		/// </summary>
		private readonly FichaMedicaViewModel _model;

		/// <summary>
		/// The only switch kept as a public field. The other switches are locals in LoadLayout and
		/// can only be reached through their Toggled handlers.
		/// </summary>
		public Switch switchUsoMedicamento;

		#region Controles que ficam visiveis de acordo com a ação dos Switches
		/// <summary>
		/// These controls are fields rather than locals because the Toggled handlers must reach
		/// them to change IsVisible. Each starts visible by default. Its text, placeholder and
		/// binding are set in LoadLayout.
		/// </summary>
		Label labelNmPlano = new Label();
		Entry entryNmPlano = new Entry();

		Label labelNrPlano = new Label();
		Entry entryNrPlano = new Entry();

		Label labelTelefonePlano = new Label();
		Entry entryTelefonePlano = new Entry();

		/// <summary>
		/// Entries with no label of their own rely on the "Qual?" placeholder and on the label of
		/// the switch above them.
		/// </summary>
		Entry entryNmMedicamento = new Entry();

		Entry entryNmAlergiaMedicamento = new Entry();
		Entry entryNmAlergiaAlimentar = new Entry();
		Entry entryNmAlergiaAnimais = new Entry();
		Entry entryNmAlergiaProdutosQuimicos = new Entry();

		Entry entryNmDeficienciaMotora = new Entry();
		Entry entryNmDeficienciaAuditiva = new Entry();
		Entry entryNmDeficienciaFala = new Entry();
		Entry entryNmDeficienciaVisual = new Entry();

		Entry entryNmDoencasCronicas = new Entry();

		Label labelSemanasGravidez = new Label();
		Entry entrySemanasGravidez = new Entry();
		#endregion


		/// <summary>
		/// The patient id is passed straight to the view model, so the page itself holds no record
		/// data.
		/// </summary>
		public FichaMedicaPage(Guid idPaciente)
		{
			// The title is set only when the inherited ComInternet is true. Otherwise the page
			// keeps whatever title BaseContentPage gives it.
			if (ComInternet)
				this.Title = "Cadastro da Ficha Médica";

			_model = new FichaMedicaViewModel(idPaciente);

			// LoadLayout must run after _model is assigned, because its first step makes _model
			// the BindingContext.
			LoadLayout();
		}

		/// <summary>
		/// Runs on every appearance, so returning to this page calls Populate again. Because the
		/// method is async void, the page is already shown while Populate is still running, and any
		/// exception from it is not returned to a caller.
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			await _model.Populate();
		}

		/// <summary>
		/// Builds all controls in a fixed order. The binding context is set first, then each
		/// control gets a label text from ReflectionHelpers.Description for the FichaMedica
		/// property it edits, plus a binding to a view-model property of the same name. Finally the
		/// controls are stacked into one column inside a ScrollView. Every Toggled handler is
		/// attached before its binding, so values pushed later by the view model also update
		/// visibility.
		/// </summary>
		void LoadLayout()
		{
			// Set before any SetBinding call, so each binding resolves against the view model as
			// soon as it is created.
			BindingContext = _model;

            Label labelNrSUS = new Label { Text = ReflectionHelpers.Description<FichaMedica>("NrSUS") };
            Entry entryNrSUS = new Entry { Placeholder = ReflectionHelpers.Description<FichaMedica>("NrSUS") };
            entryNrSUS.SetBinding(Entry.TextProperty, "NrSUS");
            // The NrSUS entry gets an EntryLengthValidatorBehavior with MaxLength 100. The plan
            // phone entry below uses 9, and the remaining entries get no such behavior.
            entryNrSUS.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 100 });

            var pickerTipoSanguineo = new Picker { Title = ReflectionHelpers.Description<FichaMedica>("IdTipoSanguineo") };
            Label labelTipoSanguineo = new Label { Text = ReflectionHelpers.Description<FichaMedica>("IdTipoSanguineo") };

            // The picker lists the Description text of each EnumTipoSanguineo value, in the order
            // Enum.GetValues returns them.
            foreach (EnumTipoSanguineo p in Enum.GetValues(typeof(EnumTipoSanguineo)))
			{
                pickerTipoSanguineo.Items.Add(p.Description());
			}
			// SelectedItem is one of the description strings added above. For an item to appear
			// selected, the bound TipoSanguineo value must equal one of those strings exactly.
			pickerTipoSanguineo.SetBinding(Picker.SelectedItemProperty, "TipoSanguineo");


            Label LabelFlPossuiPlanoSaude = new Label { Text = ReflectionHelpers.Description<FichaMedica>("FlPossuiPlanoSaude")};
            Switch SwitchFlPossuiPlanoSaude = new Switch();
            // The handler is subscribed before SetBinding. If the binding pushes a value different
            // from the switch's initial false, Toggled fires and the three plan label/entry pairs
            // follow it.
            SwitchFlPossuiPlanoSaude.Toggled += switchPossuiPlanoSaude_Toggled;
            SwitchFlPossuiPlanoSaude.SetBinding(Switch.IsToggledProperty, "FlPossuiPlanoSaude");


            labelNmPlano.Text = ReflectionHelpers.Description<FichaMedica>("NmPlano");
			entryNmPlano.SetBinding(Entry.TextProperty, "NmPlano");


			labelNrPlano.Text = ReflectionHelpers.Description<FichaMedica>("NrPlano");
			entryNrPlano.SetBinding(Entry.TextProperty, "NrPlano");


			labelTelefonePlano.Text = ReflectionHelpers.Description<FichaMedica>("TelefonePlano");
			// A numeric keyboard only changes which keys are offered, and the bound TelefonePlano
			// value still travels as text.
			entryTelefonePlano.Keyboard = Keyboard.Numeric;
			entryTelefonePlano.Behaviors.Add(new EntryLengthValidatorBehavior { MaxLength = 9 });
			entryTelefonePlano.SetBinding(Entry.TextProperty, "TelefonePlano");


            Label LabelFlUsoMedicamento = new Label { Text = ReflectionHelpers.Description<FichaMedica>("FlUsoMedicamento") };
            // Assigned to the public field rather than a local, so code holding the page can reach
            // this switch.
            switchUsoMedicamento = new Xamarin.Forms.Switch();
            switchUsoMedicamento.Toggled += switchUsoMedicamento_Toggled;
            switchUsoMedicamento.SetBinding(Switch.IsToggledProperty, "FlUsoMedicamento");


			// "Qual?" is used as the placeholder of every detail entry that sits directly under a
			// switch.
			entryNmMedicamento.Placeholder = "Qual?";
			entryNmMedicamento.SetBinding(Entry.TextProperty, "NmMedicamento");


            Label LabelFlAlergiaMedicamento = new Label { Text = ReflectionHelpers.Description<FichaMedica>("FlAlergiaMedicamento") };
            Switch switchFlAlergiaMedicamento = new Switch();
            switchFlAlergiaMedicamento.Toggled += switchFlAlergiaMedicamento_Toggled;
            switchFlAlergiaMedicamento.SetBinding(Switch.IsToggledProperty, "FlAlergiaMedicamento");


            entryNmAlergiaMedicamento.Placeholder = "Qual?";
			entryNmAlergiaMedicamento.SetBinding(Entry.TextProperty, "NmAlergiaMedicamento");


            Label LabelFlAlergiaAlimentar = new Label { Text = ReflectionHelpers.Description<FichaMedica>("FlAlergiaAlimentar") };
            Switch switchFlAlergiaAlimentar = new Switch();
            switchFlAlergiaAlimentar.Toggled += switchFlAlergiaAlimentar_Toggled;
            switchFlAlergiaAlimentar.SetBinding(Switch.IsToggledProperty, "FlAlergiaAlimentar");


            entryNmAlergiaAlimentar.Placeholder = "Qual?";
			entryNmAlergiaAlimentar.SetBinding(Entry.TextProperty, "NmAlergiaAlimentar");


            Label LabelFlAlergiaAnimais = new Label { Text = ReflectionHelpers.Description<FichaMedica>("FlAlergiaAnimais") };
            Switch switchFlAlergiaAnimais = new Switch();
            switchFlAlergiaAnimais.Toggled += switchFlAlergiaAnimais_Toggled;
            switchFlAlergiaAnimais.SetBinding(Switch.IsToggledProperty, "FlAlergiaAnimais");


            entryNmAlergiaAnimais.Placeholder = "Qual?";
			entryNmAlergiaAnimais.SetBinding(Entry.TextProperty, "NmAlergiaAnimais");


            Label LabelFlAlergiaProdutosQuimicos = new Label { Text = ReflectionHelpers.Description<FichaMedica>("FlAlergiaProdutosQuimicos") };
            Switch switchFlAlergiaProdutosQuimicos = new Switch();
            switchFlAlergiaProdutosQuimicos.Toggled += switchFlAlergiaProdutosQuimicos_Toggled;
            switchFlAlergiaProdutosQuimicos.SetBinding(Switch.IsToggledProperty, "FlAlergiaProdutosQuimicos");


            entryNmAlergiaProdutosQuimicos.Placeholder = "Qual?";
			entryNmAlergiaProdutosQuimicos.SetBinding(Entry.TextProperty, "NmAlergiaProdutosQuimicos");


            Label LabelFlDeficienciaMotora = new Label { Text = ReflectionHelpers.Description<FichaMedica>("FlDeficienciaMotora") };
            Switch switchFlDeficienciaMotora = new Switch();
            switchFlDeficienciaMotora.Toggled += switchFlDeficienciaMotora_Toggled;
            switchFlDeficienciaMotora.SetBinding(Switch.IsToggledProperty, "FlDeficienciaMotora");


            entryNmDeficienciaMotora.Placeholder = "Qual?";
			entryNmDeficienciaMotora.SetBinding(Entry.TextProperty, "NmDeficienciaMotora");


            Label LabelFlDeficienciaAuditiva = new Label { Text = ReflectionHelpers.Description<FichaMedica>("FlDeficienciaAuditiva") };
            Switch switchFlDeficienciaAuditiva = new Switch();
            switchFlDeficienciaAuditiva.Toggled += switchFlDeficienciaAuditiva_Toggled;
            switchFlDeficienciaAuditiva.SetBinding(Switch.IsToggledProperty, "FlDeficienciaAuditiva");


            entryNmDeficienciaAuditiva.Placeholder = "Qual?";
			entryNmDeficienciaAuditiva.SetBinding(Entry.TextProperty, "NmDeficienciaAuditiva");


            Label LabelFlDeficienciaFala = new Label { Text = ReflectionHelpers.Description<FichaMedica>("FlDeficienciaFala") };
            Switch switchFlDeficienciaFala = new Switch();
            switchFlDeficienciaFala.Toggled += switchFlDeficienciaFala_Toggled;
            switchFlDeficienciaFala.SetBinding(Switch.IsToggledProperty, "FlDeficienciaFala");


            entryNmDeficienciaFala.Placeholder = "Qual?";
			entryNmDeficienciaFala.SetBinding(Entry.TextProperty, "NmDeficienciaFala");


            Label LabelFlDeficienciaVisual = new Label { Text = ReflectionHelpers.Description<FichaMedica>("FlDeficienciaVisual") };
            Switch switchFlDeficienciaVisual = new Switch();
            switchFlDeficienciaVisual.Toggled += switchFlDeficienciaVisual_Toggled;
            switchFlDeficienciaVisual.SetBinding(Switch.IsToggledProperty, "FlDeficienciaVisual");


            entryNmDeficienciaVisual.Placeholder = "Qual?";
			entryNmDeficienciaVisual.SetBinding(Entry.TextProperty, "NmDeficienciaVisual");


            Label LabelFlDoencasCronicas = new Label { Text = ReflectionHelpers.Description<FichaMedica>("FlDoencasCronicas") };
            Switch switchFlDoencasCronicas = new Switch();
            switchFlDoencasCronicas.Toggled += switchFlDoencasCronicas_Toggled;
            switchFlDoencasCronicas.SetBinding(Switch.IsToggledProperty, "FlDoencasCronicas");


            entryNmDoencasCronicas.Placeholder = "Qual?";
			entryNmDoencasCronicas.SetBinding(Entry.TextProperty, "NmDoencasCronicas");


            Label LabelFlGestante = new Label { Text = ReflectionHelpers.Description<FichaMedica>("FlGestante") };
            Switch switchFlGestante = new Switch();
            switchFlGestante.Toggled += switchFlGestante_Toggled;
            // FlGestante controls two controls through its handler, labelSemanasGravidez and
            // entrySemanasGravidez. Most other switches control only one entry.
            switchFlGestante.SetBinding(Switch.IsToggledProperty, "FlGestante");

			labelSemanasGravidez.Text = ReflectionHelpers.Description<FichaMedica>("SemanasGravidez");
			entrySemanasGravidez.Keyboard = Keyboard.Numeric;
			// SemanasGravidez is edited as Entry text, so the value passes through the binding's
			// conversion between string and the view-model property type.
			entrySemanasGravidez.SetBinding(Entry.TextProperty, "SemanasGravidez");

			Button btnSalvar = new Button
			{
				Text = "Salvar",
			};
			// The button has no Clicked handler. Saving depends entirely on the view model
			// exposing a BtnSalvarCommand property.
			btnSalvar.SetBinding(Button.CommandProperty, "BtnSalvarCommand");

			// The children appear in this order on screen: a label, then its switch, then a
			// wrapper stack holding that switch's detail controls. Each wrapper is a vertical
			// stack of horizontal stacks, so the label and the entry sit on separate rows.
			var stackmain = new StackLayout
			{
				Padding = new Thickness(15, 20, 15, 0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,
				Children =
				{
                    labelNrSUS,
                    entryNrSUS,
					labelTipoSanguineo,
					pickerTipoSanguineo,
					LabelFlPossuiPlanoSaude,
					SwitchFlPossuiPlanoSaude,
					new StackLayout {
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = {
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								VerticalOptions = LayoutOptions.Center,
								Children = { labelNmPlano }
							},
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Children = { entryNmPlano }
							}
						}
					},
					new StackLayout {
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = {
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								VerticalOptions = LayoutOptions.Center,
								Children = { labelNrPlano }
							},
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Children = { entryNrPlano }
							}
						}
					},
					new StackLayout {
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = {
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								VerticalOptions = LayoutOptions.Center,
								Children = { labelTelefonePlano }
							},
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Children = { entryTelefonePlano }
							}
						}
					},
					LabelFlUsoMedicamento,
					switchUsoMedicamento,
					new StackLayout {
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = {
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								HorizontalOptions = LayoutOptions.FillAndExpand,
                                Children = { entryNmMedicamento }
							}
						}
					},
					LabelFlAlergiaMedicamento,
					switchFlAlergiaMedicamento,
					new StackLayout {
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = {
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Children = { entryNmAlergiaMedicamento }
							}
						}
					},
					LabelFlAlergiaAlimentar,
					switchFlAlergiaAlimentar,
					new StackLayout {
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = {
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Children = { entryNmAlergiaAlimentar }
							}
						}
					},
					LabelFlAlergiaAnimais,
					switchFlAlergiaAnimais,
					new StackLayout {
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = {
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Children = { entryNmAlergiaAnimais }
							}
						}
					},
					LabelFlAlergiaProdutosQuimicos,
					switchFlAlergiaProdutosQuimicos,
					new StackLayout {
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = {
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Children = { entryNmAlergiaProdutosQuimicos }
							}
						}
					},
					LabelFlDeficienciaMotora,
					switchFlDeficienciaMotora,
					new StackLayout {
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = {
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Children = { entryNmDeficienciaMotora }
							}
						}
					},
					LabelFlDeficienciaAuditiva,
					switchFlDeficienciaAuditiva,
					new StackLayout {
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = {
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								Children = { entryNmDeficienciaAuditiva }
							}
						}
					},
					LabelFlDeficienciaFala,
					switchFlDeficienciaFala,
					new StackLayout {
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = {
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Children = { entryNmDeficienciaFala }
							}
						}
					},
					LabelFlDeficienciaVisual,
					switchFlDeficienciaVisual,
					new StackLayout {
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = {
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Children = { entryNmDeficienciaVisual }
							}
						}
					},
					LabelFlDoencasCronicas,
					switchFlDoencasCronicas,
					new StackLayout {
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = {
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Children = { entryNmDoencasCronicas }
							}
						}
					},
					LabelFlGestante,
					switchFlGestante,
					new StackLayout {
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Children = {
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								VerticalOptions = LayoutOptions.Center,
								Children = { labelSemanasGravidez }
							},
							new StackLayout {
								Orientation = StackOrientation.Horizontal,
								HorizontalOptions = LayoutOptions.FillAndExpand,
								Children = { entrySemanasGravidez }
							}
						}
					},
					new StackLayout
					{
						Margin = new Thickness(0, 15, 0, 0),
						Children =
						{
							btnSalvar,
						}
					},
				}
			};

			// The ScrollView lets the long single column scroll on small screens. stackmain uses
			// VerticalOptions.Start so it keeps its natural height inside the scroller.
			Content = new ScrollView { Content = stackmain };


			// Focus is requested while the page is still being built, before it is shown.
			entryNrSUS.Focus();
			// Every switch is turned on after all handlers and bindings exist. For any switch that
			// was still false, Toggled fires and its detail fields become visible. Because
			// IsToggled binds two-way by default, true is also written back to each bound flag on
			// the view model. Later, when Populate sets a flag to false and raises change
			// notification, the switch turns off and the handler hides its fields.
			SwitchFlPossuiPlanoSaude.IsToggled = true;
			switchUsoMedicamento.IsToggled = true;
			switchFlAlergiaMedicamento.IsToggled = true;
			switchFlAlergiaAlimentar.IsToggled = true;
			switchFlAlergiaAnimais.IsToggled = true;
			switchFlAlergiaProdutosQuimicos.IsToggled = true;
			switchFlDeficienciaAuditiva.IsToggled = true;
			switchFlDeficienciaFala.IsToggled = true;
			switchFlDeficienciaMotora.IsToggled = true;
			switchFlDeficienciaVisual.IsToggled = true;
			switchFlDoencasCronicas.IsToggled = true;
			switchFlGestante.IsToggled = true;

		}

		/// <summary>
		/// A chained assignment sets all six plan controls from e.Value. With FlPossuiPlanoSaude
		/// false, plan name, number and phone all disappear together. Hiding them leaves their text
		/// and bound values unchanged.
		/// </summary>
		void switchPossuiPlanoSaude_Toggled(object sender, ToggledEventArgs e)
		{
			labelNmPlano.IsVisible = entryNmPlano.IsVisible = labelNrPlano.IsVisible = entryNrPlano.IsVisible = labelTelefonePlano.IsVisible = entryTelefonePlano.IsVisible = e.Value;
		}

		/// <summary>
		/// Shows the medication name entry only while the switch is on. As in every handler below,
		/// hiding the entry leaves its Text and the bound property as they were.
		/// </summary>
		void switchUsoMedicamento_Toggled(object sender, ToggledEventArgs e)
		{
			entryNmMedicamento.IsVisible = e.Value;
		}

		/// <summary>
		/// Each remaining handler follows one pattern: one switch controls one entry, and e.Value
		/// goes straight into IsVisible.
		/// </summary>
		void switchFlAlergiaMedicamento_Toggled(object sender, ToggledEventArgs e)
		{
			entryNmAlergiaMedicamento.IsVisible = e.Value;
		}

		void switchFlAlergiaAlimentar_Toggled(object sender, ToggledEventArgs e)
		{
			entryNmAlergiaAlimentar.IsVisible = e.Value;
		}

		void switchFlAlergiaAnimais_Toggled(object sender, ToggledEventArgs e)
		{
			entryNmAlergiaAnimais.IsVisible = e.Value;
		}

		void switchFlAlergiaProdutosQuimicos_Toggled(object sender, ToggledEventArgs e)
		{
			entryNmAlergiaProdutosQuimicos.IsVisible = e.Value;
		}

		void switchFlDeficienciaMotora_Toggled(object sender, ToggledEventArgs e)
		{
			entryNmDeficienciaMotora.IsVisible = e.Value;
		}

		void switchFlDeficienciaAuditiva_Toggled(object sender, ToggledEventArgs e)
		{
			entryNmDeficienciaAuditiva.IsVisible = e.Value;
		}

		void switchFlDeficienciaFala_Toggled(object sender, ToggledEventArgs e)
		{
			entryNmDeficienciaFala.IsVisible = e.Value;
		}

		void switchFlDeficienciaVisual_Toggled(object sender, ToggledEventArgs e)
		{
			entryNmDeficienciaVisual.IsVisible = e.Value;
		}

		void switchFlDoencasCronicas_Toggled(object sender, ToggledEventArgs e)
		{
			entryNmDoencasCronicas.IsVisible = e.Value;
		}

		/// <summary>
		/// Hides or shows the weeks-of-pregnancy label and entry together, so the label is never
		/// shown without its entry.
		/// </summary>
		void switchFlGestante_Toggled(object sender, ToggledEventArgs e)
		{
			labelSemanasGravidez.IsVisible = entrySemanasGravidez.IsVisible = e.Value;
		}

	}
}
