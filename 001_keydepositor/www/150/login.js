// Login page: POST /LogIn reads user, password by position.
function logIn() {
    $.ajax({ url: '/LogIn', type: 'POST', dataType: 'json', headers: { 'X-CSRF-TOKEN': csrfToken },
        data: { user: $('#user').val(), password: $('#password').val() } })
        .done(function (r) {
            if (r.text === 'Logged In') location.href = '/start/';
            else $('#msg').text(r.text || (r.Text && r.Text.Message) || '');
        })
        .fail(function (x) { $('#msg').text(x.status + ' ' + x.statusText); });
}
